/*
 * Builds two dashed rings for an orbiting body when it starts. One ring is traced around
 * RotationPivot at the body's current distance, and the other has a fixed radius centred on the
 * body for the player to land on. The parent's OrbitRotationNode receives OrbitSpeed. Ring
 * settings can be replaced by the shared planet or satellite presets on the "HUDController"
 * object, chosen by whether the pivot's parent is named "Satellites". Each ring is drawn as
 * separate arc segments, which are merged by MeshCombine and then destroyed. The landing ring and
 * the visual node both spin at RotationSpeed.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlanetOrbitNode : MonoBehaviour
{
    public bool DrawPlanetOrbit = true;
    public bool DrawPlayerOrbit = true;
    public bool UseGlobalRings = true;

    public Ring PlanetOrbitRing;
    public float PlanetOrbitCircleLength;

    public Ring PlayerOrbitRing;
    public float PlayerOrbitCircleLength;

    public GameObject PlayerLockOnNode;
    public GameObject RotationPivot;

    public GameObject VisualNodeGO;

    public float StartRotation;
    public float OrbitSpeed;
    public float RotationSpeed;

    OrbitRotationNode OrbitRotationNodeScript;
    GameObject RotateNode;

    public GameObject PlanetRingGO { get; set; }
    public GameObject PlayerRingGO { get; set; }

    public bool IsSatellite { get; set; }

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Start needs a parent that carries OrbitRotationNode and a RotationPivot that has a
        // parent; if either is missing, these lines throw.
        RotateNode = transform.parent.gameObject;
        OrbitRotationNodeScript = RotateNode.GetComponent<OrbitRotationNode>();
        OrbitRotationNodeScript.RPM = OrbitSpeed;

        IsSatellite = RotationPivot.transform.parent.name.Equals("Satellites");

        // When UseGlobalRings is off, the Ring values set in the inspector are used unchanged.
        if (UseGlobalRings)
        {
            if (IsSatellite)
            {
                // These are the HUD's own Ring instances, so every node using the same preset
                // shares their values and material.
                PlanetOrbitRing = GameObject.FindGameObjectWithTag("HUDController").GetComponent<HUDController>().SatelliteRing.PlanetOrbitRing;
                PlayerOrbitRing = GameObject.FindGameObjectWithTag("HUDController").GetComponent<HUDController>().SatelliteRing.PlayerOrbitRing;
            }
            else
            {
                PlanetOrbitRing = GameObject.FindGameObjectWithTag("HUDController").GetComponent<HUDController>().PlanetRing.PlanetOrbitRing;
                PlayerOrbitRing = GameObject.FindGameObjectWithTag("HUDController").GetComponent<HUDController>().PlanetRing.PlayerOrbitRing;
            }           
            
        }

        PlanetOrbitRingCreation();
        PlayerOrbitRingCreation();
    }

    void Update()
    { 
    }

    void PlanetOrbitRingCreation()
    {
        if (DrawPlanetOrbit)
        {
            // Circumference at the body's current distance from the pivot; for example, a distance
            // of 20 gives about 125.66.
            PlanetOrbitCircleLength = (transform.position - RotationPivot.transform.position).magnitude * (2 * Mathf.PI);

            // Counts the whole dash-plus-gap units that fit, truncated. With dash 4 and gap 2,
            // 125.66 gives 20. Fewer than 2 skips this ring entirely.
            int RingSegmentsNumber = (int)(PlanetOrbitCircleLength / (PlanetOrbitRing.RingSegmentLength + PlanetOrbitRing.RingGapLength));
            if (RingSegmentsNumber < 2)
            {
                Debug.Log("We need at least 2 segments for ring");
                return;
            }

            float CalculatedRadius = (transform.position - RotationPivot.transform.position).magnitude;

            // Spreads the leftover length over the segments so they close the circle evenly:
            // (125.66 - 20 × 6) / 20 is about 0.28 per segment.
            float CalculatedRingSegmentLengthAngle = (PlanetOrbitCircleLength - RingSegmentsNumber * (PlanetOrbitRing.RingSegmentLength + PlanetOrbitRing.RingGapLength)) / RingSegmentsNumber;

            // Step angle in degrees covering dash, gap and leftover share: 6.28 / 20 rad is about
            // 18°, so 20 steps make exactly 360°. The dash alone spans 4 / 20 rad, about 11.46°.
            float CalculatedRingSegmentAov = (PlanetOrbitRing.RingSegmentLength + PlanetOrbitRing.RingGapLength + CalculatedRingSegmentLengthAngle) / CalculatedRadius * Mathf.Rad2Deg; ;
            float CalculatedRingSegmentLengthAov = (PlanetOrbitRing.RingSegmentLength) / CalculatedRadius * Mathf.Rad2Deg;

            GameObject FullRing = new GameObject(gameObject.name + "OrbitRing");
            FullRing.layer = LayerMask.NameToLayer("PlanetRings");

            // Parented to the pivot and zeroed locally, so the arcs are centred on the pivot
            // rather than on this body.
            FullRing.transform.SetParent(RotationPivot.transform, true);
            FullRing.transform.localPosition = Vector3.zero;

            float CalculatedRotation = 0f;

            List<GameObject> UncombinedObjects = new List<GameObject>();

            for (int i = 0; i < RingSegmentsNumber; i++)
            {
                GameObject OrbitSegment = new GameObject(gameObject.name + "OrbitRing" + i);
                OrbitSegment.layer = LayerMask.NameToLayer("PlanetRings");
                OrbitSegment.transform.SetParent(FullRing.transform, true);
                OrbitSegment.transform.localPosition = Vector3.zero;

                PlanetOrbitDisplay OrbitDisplay = OrbitSegment.AddComponent<PlanetOrbitDisplay>();
                // The int cast applies before doubling, so a circumference of 125.66 gives a
                // quality of 250.
                OrbitDisplay.Quality = (int)PlanetOrbitCircleLength * 2;
                OrbitDisplay.Radius = (transform.position - RotationPivot.transform.position).magnitude;
                OrbitDisplay.CircleWidth = PlanetOrbitRing.RingWidth;
                OrbitDisplay.StartAngle = CalculatedRotation;
                OrbitDisplay.EndAngle = CalculatedRotation + CalculatedRingSegmentLengthAov;

                // Writes the tint onto the Ring's material itself on every pass, so it affects
                // every renderer sharing that material.
                PlanetOrbitRing.RingMaterial.SetColor("_TintColor", PlanetOrbitRing.Colors.MainColor);
                OrbitDisplay.GetComponent<MeshRenderer>().sharedMaterial = PlanetOrbitRing.RingMaterial;
                OrbitDisplay.ForceRefreshMesh();
                CalculatedRotation += CalculatedRingSegmentAov;

                UncombinedObjects.Add(OrbitSegment);
            }

            MeshCombine MC = FullRing.AddComponent<MeshCombine>();
            MC.ObjectName = gameObject.name + "RingCombined";
            MC.Combine();

            // PlanetRingGO is FullRing itself, because MeshCombine was added to it; the separate
            // segments are destroyed below.
            PlanetRingGO = MC.gameObject;

            foreach (GameObject G in UncombinedObjects)
            {
                Destroy(G);
            }
            UncombinedObjects.Clear();
        }
    }

    void PlayerOrbitRingCreation()
    {
        if (DrawPlayerOrbit)
        {
            // The landing ring uses the fixed Ring.Radius rather than a measured distance; for
            // example, a radius of 10 gives about 62.83.
            PlayerOrbitCircleLength = PlayerOrbitRing.Radius * (2 * Mathf.PI);
            int RingSegmentsNumber = (int)(PlayerOrbitCircleLength / (PlayerOrbitRing.RingSegmentLength + PlayerOrbitRing.RingGapLength));
            if (RingSegmentsNumber < 2)
            {
                Debug.Log("We need at least 2 segments for ring");
                return;
            }

            float CalculatedRingLandingSegmentLengthAngle = (PlayerOrbitCircleLength - RingSegmentsNumber * (PlayerOrbitRing.RingSegmentLength + PlayerOrbitRing.RingGapLength)) / RingSegmentsNumber;

            float CalculatedRingSegmentAov = (PlayerOrbitRing.RingSegmentLength + PlayerOrbitRing.RingGapLength + CalculatedRingLandingSegmentLengthAngle) / PlayerOrbitRing.Radius * Mathf.Rad2Deg; ;
            float CalculatedRingSegmentLengthAov = (PlayerOrbitRing.RingSegmentLength) / PlayerOrbitRing.Radius * Mathf.Rad2Deg;
            
            GameObject FullRing = new GameObject(gameObject.name + "LandingRing");
            FullRing.layer = LayerMask.NameToLayer("PlanetRings");
            // Parented to this body, so the landing ring travels with it around the pivot.
            FullRing.transform.SetParent(transform, true);
            FullRing.transform.localPosition = Vector3.zero;

            float CalculatedRandingRotation = 0f;
            List<GameObject> UncombinedObjects = new List<GameObject>();

            for (int i = 0; i < RingSegmentsNumber; i++)
            {
                GameObject OrbitSegment = new GameObject(gameObject.name + "LandingRing" + i);
                OrbitSegment.layer = LayerMask.NameToLayer("PlanetRings");
                OrbitSegment.transform.SetParent(FullRing.transform, true);
                OrbitSegment.transform.localPosition = Vector3.zero;

                PlanetOrbitDisplay OrbitDisplay = OrbitSegment.AddComponent<PlanetOrbitDisplay>();
                // Uses ten per unit of length instead of the planet ring's two, so 62.83 gives
                // 620.
                OrbitDisplay.Quality = (int)PlayerOrbitCircleLength * 10;
                // Passes the radius reduced by half the width, so radius 10 with width 2 gives 9.
                // The planet ring passes its full distance instead.
                OrbitDisplay.Radius = PlayerOrbitRing.Radius - PlayerOrbitRing.RingWidth / 2;
                OrbitDisplay.CircleWidth = PlayerOrbitRing.RingWidth;
                OrbitDisplay.StartAngle = CalculatedRandingRotation;
                OrbitDisplay.EndAngle = (CalculatedRandingRotation + CalculatedRingSegmentLengthAov);

                PlayerOrbitRing.RingMaterial.SetColor("_TintColor", PlayerOrbitRing.Colors.MainColor);
                OrbitDisplay.GetComponent<MeshRenderer>().sharedMaterial = PlayerOrbitRing.RingMaterial;                

                // Caps are added only on the landing ring's segments.
                OrbitDisplay.addCaps = true;                
                OrbitDisplay.ForceRefreshMesh();

                CalculatedRandingRotation += CalculatedRingSegmentAov;
                UncombinedObjects.Add(OrbitSegment);
            }

            MeshCombine MC = FullRing.AddComponent<MeshCombine>();
            MC.ObjectName = gameObject.name + "RingCombined";
            MC.Combine();

            PlayerRingGO = MC.gameObject;

            // RingRotation turns the combined landing ring at RotationSpeed degrees per second.
            // The visual node gets the same speed so the two turn together, which requires an
            // OrbitNodeVisualRotation on VisualNodeGO.
            RingRotation RR = FullRing.AddComponent<RingRotation>();
            RR.RPM = RotationSpeed;

            VisualNodeGO.GetComponent<OrbitNodeVisualRotation>().RPM = RotationSpeed;

            foreach (GameObject G in UncombinedObjects)
            {
                Destroy(G);
            }
            UncombinedObjects.Clear();
        }
    }

    void OnDrawGizmos()
    {
        // Editor gizmos: yellow shows the planet orbit around the pivot, and magenta marks the
        // pivot with radius 3.
        Vector3 Pos = transform.position;

        Gizmos.color = Color.yellow;
        Vector3 EmptyPos = RotationPivot.transform.position;
        Vector3 R = (transform.position - EmptyPos);
        Gizmos.DrawWireSphere(EmptyPos, R.magnitude);
        
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(EmptyPos, 3);

        Pos = new Vector3(0, R.magnitude, 0);
        // Places the landing-ring spheres at the orbit distance along the parent's rotated up axis
        // from the pivot. Green and blue are drawn at the same spot and size.
        Pos = transform.parent.transform.rotation * Pos;
        Pos += EmptyPos;

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(Pos, PlayerOrbitRing.Radius);

        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(Pos, PlayerOrbitRing.Radius);
    }

}
