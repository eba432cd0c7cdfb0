/*
 * Attaches to an expedition icon in the rundown menu. It caches the icon's rundown key, tier,
 * index and tier colour, then keeps the icon's visibility and clear-count text in step with
 * per-expedition state. Setup must run first, because Update and UpdateText read the fields it
 * fills. Update reads m_HideExpedition every frame to show or hide the icon's "Root" child and its
 * collider. UpdateText writes counts from the held ClearData into the icon's status.
 */
using BepInEx.Unity.IL2CPP.Utils;
using CellMenu;
using ExtraSettings.PluginInfo;
using GameData;
using HarmonyLib;
using LevelGeneration;
using RundownProgression.ConfigFiles;
using TMPro;
using UnityEngine;

namespace RundownProgression.GameScripts;

public class CM_IconScript: MonoBehaviour
{
    public CustomExpeditionData m_ConnectedData;
    public ClearData m_TierData;
    public bool m_HideExpedition = false;
    
    // Cached Fields
    public ExpeditionInTierData TierData;
    public string rundownKey;
    public eRundownTier tierID;
    public int expIndex;
    public Color tierColor;
    public Transform Root;
    public CM_ExpeditionIcon_New m_ConnectedIcon;
    public Transform m_RootHide;
    public BoxCollider2D m_BoxCollider2D;
    public ClearData m_ClearData;

    /// <summary>
    /// ClearData is a class, so ExpeditionClears is held by reference, and later changes to its
    /// counts appear the next time UpdateText runs.
    /// </summary>
    public void Setup(CustomExpeditionData ConnectedData, ClearData tierProgressionData, CM_ExpeditionIcon_New Icon, RundownDataBlock block, ClearData ExpeditionClears)
    {
        m_ConnectedIcon = Icon;
        m_ConnectedData = ConnectedData;
        m_TierData = tierProgressionData;
        m_HideExpedition = false;
        
        TierData = Icon.DataBlock;
        rundownKey = Icon.RundownKey;
        tierID = Icon.Tier;
        expIndex = Icon.ExpIndex;
        m_ClearData = ExpeditionClears;
        
        m_RootHide = this.gameObject.transform.FindChild("Root");
        m_BoxCollider2D = this.gameObject.GetComponent<BoxCollider2D>();

        #region Extra Data
        // A tier outside A to E matches no case, so tierColor keeps whatever value it already had.
        switch (Icon.Tier)
        {
            case eRundownTier.TierA:
                tierColor = block.StorytellingData.Visuals.TierAVisuals.Color;
                break;
            case eRundownTier.TierB:
                tierColor = block.StorytellingData.Visuals.TierBVisuals.Color;
                break;
            case eRundownTier.TierC:
                tierColor = block.StorytellingData.Visuals.TierCVisuals.Color;
                break;
            case eRundownTier.TierD:
                tierColor = block.StorytellingData.Visuals.TierDVisuals.Color;
                break;
            case eRundownTier.TierE:
                tierColor = block.StorytellingData.Visuals.TierEVisuals.Color;
                break;
        }
        Root = Icon.transform.parent;
        // Clears any "Activate All Buttons" child from this object once setup has cached
        // everything.
        DeleteChild();
        #endregion

        PluginSetup.logSource.LogDebug("Adding script to icon");
    }

    public void DeleteChild()
    {
        // The child is found by its exact name, and if it is absent nothing is destroyed or
        // logged.
        if (this.transform.FindChild("Activate All Buttons") != null)
        {
            Destroy(this.transform.FindChild("Activate All Buttons").gameObject);
            PluginSetup.logSource.LogDebug("Destroying extra button!");
        }
    }
    
    public void Update()
    {
        // Both branches run every frame, so setting m_HideExpedition takes effect on the next
        // Update with no further call. Hiding also disables the BoxCollider2D, so the hidden icon
        // no longer gets collider hits.
        if (m_HideExpedition)
        {
            m_RootHide.gameObject.SetActive(false);
            m_BoxCollider2D.enabled = false;
        }

        if (!m_HideExpedition)
        {
            m_RootHide.gameObject.SetActive(true);
            m_BoxCollider2D.enabled = true;
        }
    }
    
    public void UpdateText()
    {
        string mainclears = m_ClearData.HighClears.ToString();
        // Layers the expedition's data block lacks show "-". For example, an expedition with a
        // secondary layer but no third layer shows its SecondaryClears count and "-" for overload.
        string secondaryclears = "-";
        string overclears = "-";
        string peclears = "-";
        if (RundownManager.HasSecondaryLayer(m_ConnectedIcon.DataBlock))
            secondaryclears = m_ClearData.SecondaryClears.ToString();
        if (RundownManager.HasThirdLayer(m_ConnectedIcon.DataBlock))
            overclears = m_ClearData.OverloadClears.ToString();
        if (RundownManager.HasAllCompletetionPossibility(m_ConnectedIcon.DataBlock))
            peclears = m_ClearData.PEClears.ToString();
        // The icon's current Status is passed back unchanged, so only the count texts change.
        m_ConnectedIcon.SetStatus(m_ConnectedIcon.Status,mainclears,secondaryclears,overclears,peclears, 1);
    }
}
