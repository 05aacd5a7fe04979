/*
 * Drives one node of the menu map. On Awake the node gets a random rotation. It binds its HUD
 * marker and name label, which it finds by name, and draws a 3D line to each parent node, coloured
 * by whether the player has this node's level locked. Both methods rely on MenuZone and LevelNode,
 * which MenuZone.InitZoneNodes assigns.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using System.Linq;
using Vectrosity;

public class MenuZoneNode : MonoBehaviour
{
    public int NodeId;

    public LevelNode LevelNode
    {
        get;
        set;
    }

    public MenuZone MenuZone
    {
        get;
        set;
    }

    // Use this for initialization
    void Awake()
    {
        this.transform.rotation = UnityEngine.Random.rotation; 
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        

    }


    public void InitHudText()
    {

        // Names follow the pattern Z{zone}N{node}, so zone 2, node 5 looks up Z2N5 and Z2N5Txt;
        // GameObject.Find returns only active objects.
        GameObject hudGo = GameObject.Find("Z" + MenuZone.ZoneId + "N" + LevelNode.NodeId);
        UIFollowTarget target = hudGo.GetComponent<UIFollowTarget>();
        target.target = transform;
        target.Init();

        GameObject textGo = GameObject.Find("Z" + MenuZone.ZoneId + "N" + LevelNode.NodeId + "Txt");
        TextMeshPro tmpro = textGo.GetComponent<TextMeshPro>();
        tmpro.text = LevelNode.NodeName;
    }

    public void DrawConnections()
    {

        foreach (int childNodeId in LevelNode.ParentNodes)
        {
            // The ids come from ParentNodes and must already be indexed by the zone, or the lookup
            // throws.
            GameObject childNode = this.MenuZone.GetZoneNodeGo(childNodeId);

            List<Vector3> line = new List<Vector3>();
            line.Add(transform.position);
            line.Add(childNode.transform.position);

            VectorManager.useDraw3D = true;
            VectorLine.SetCamera3D(this.MenuZone.MenuZonesManager.ZoneCamera);
            VectorLine.vectorLayer3D = LayerMask.NameToLayer("GalaxyMap");
            VectorLine vect = null;
            if (Singleton<GlobalController>.Instance.Player.IsLevelLocked(MenuZone.ZoneId, LevelNode.NodeId))
            {
                vect = new VectorLine("Connection", line.ToArray(), this.MenuZone.ConnectorsMaterialLocked, this.MenuZone.MenuZonesManager.ConnectorsSize, LineType.Continuous);
            }
            else
            { 
                vect = new VectorLine("Connection", line.ToArray(), this.MenuZone.ConnectorsMaterialFree, this.MenuZone.MenuZonesManager.ConnectorsSize, LineType.Continuous);
            }
            vect.Draw3D();
            // Parenting the line to this node while keeping its world position makes the line move
            // with the node's transform from then on.
            vect.vectorObject.transform.SetParent(transform, true);
        }
    }
}
