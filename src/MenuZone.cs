/*
 * Sets up one zone of a 3D menu map. Awake fetches the zone's level data by ZoneId. InitZoneNodes
 * activates ZoneRoot, indexes its node objects by NodeId and links each one to its level node and
 * back to this zone. InitConnections and ShowHud then draw lines and label nodes through those
 * links, so InitZoneNodes must run before either of them.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using Vectrosity;

public class MenuZone : MonoBehaviour
{
    public int ZoneId;
    public MenuZonesManager MenuZonesManager;
    public GameObject ZoneRoot;
    public GameObject NebulaGo;
    public GameObject HudRoot;
    /// <summary>
    /// Maps NodeId to node object; InitZoneNodes fills it, and the connection, HUD and lookup
    /// methods read it.
    /// </summary>
    private Dictionary<int, GameObject> ZoneNodesGO;

    public LevelZone Zone
    {
        get;
        set;
    }

    public MenuZoneNode SelectedNode
    {
        get;
        set;
    }

	// Use this for initialization
    void Awake()
    {
        // Runs in Awake, before InitZoneNodes can be called, because InitZoneNodes needs Zone to
        // resolve each node's LevelNode.
        this.Zone = Singleton<GlobalController>.Instance.GetLevelZone(ZoneId);
    }

    public Material ConnectorsMaterialLocked
    {
        get
        {
            return this.MenuZonesManager.ConnectorsMaterialLocked;
        }
    }

    public Material ConnectorsMaterialFree
    {
        get
        {
            return this.MenuZonesManager.ConnectorsMaterialFree;
        }
    }

    public void InitZoneNodes()
    {
        ZoneRoot.SetActive(true);
        if (!NodesInitialized)
        {
            ZoneNodesGO = new Dictionary<int, GameObject>();
            Transform nodesContainer = null;
            // Only direct children of ZoneRoot are searched, and the first one named Nodes is
            // used.
            foreach (Transform x in ZoneRoot.transform)
            {
                if (x.name.Equals("Nodes"))
                {
                    nodesContainer = x;
                    break;
                }
            }
            foreach (Transform child in nodesContainer)
            {
                if (child.tag == "ZoneNode")
                {
                    MenuZoneNode menuNode = child.gameObject.GetComponent<MenuZoneNode>();
                    // Dictionary.Add throws on a duplicate NodeId, so every tagged node needs its
                    // own id.
                    ZoneNodesGO.Add(menuNode.NodeId, child.gameObject);
                    menuNode.LevelNode = this.Zone.GetLevelNode(menuNode.NodeId);
                    menuNode.MenuZone = this;
                }
            }
        }
        // Selection defaults to the node with NodeId 1; if there is none, the indexer throws
        // KeyNotFoundException.
        SelectedNode = ZoneNodesGO[1].GetComponent<MenuZoneNode>();
    }

    private void InitNodeConnections()
    {
        if (!ConnectionsInitialized)
        {
            foreach (GameObject node in ZoneNodesGO.Values)
            {
                MenuZoneNode menuNode = node.GetComponent<MenuZoneNode>();
                menuNode.DrawConnections();

            }

            // Once this is set, later InitConnections calls draw nothing, so lines are not drawn
            // twice.
            ConnectionsInitialized = true;
        }
    }

    private bool NodesInitialized = false;

    public void InitHuds()
    {
        // HudRoot is activated on every call, but the labelling below runs only on the first call.
        HudRoot.SetActive(true);
        if (!HudsInitialized)
        {
            HudsInitialized = true;
            foreach (GameObject node in ZoneNodesGO.Values)
            {
                MenuZoneNode menuNode = node.GetComponent<MenuZoneNode>();
                menuNode.InitHudText();

            }
        }
    }

    private bool ConnectionsInitialized = false;

    private bool HudsInitialized = false;

    public void HideZone()
    {
        ZoneRoot.SetActive(false);
    }

    public void HideHud()
    {
        HudRoot.SetActive(false);
    }

    public void HideNebula()
    {
        NebulaGo.SetActive(false);
    }

    public void ShowZone()
    {
        InitZoneNodes();
    }

    public void InitConnections()
    {
        InitNodeConnections();
    }

    public void ShowHud()
    {
        InitHuds();
    }

    public void ShowNebula()
    {
        NebulaGo.SetActive(true);
    }

    public GameObject GetZoneNodeGo(int NodeId)
    {
        // Throws KeyNotFoundException for an id that InitZoneNodes did not index.
        return this.ZoneNodesGO[NodeId];
    }
}
