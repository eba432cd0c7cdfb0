/*
 * Keeps a tier marker object active on the rundown page given to Setup, which Update reads each
 * frame. Traced through Update, m_permanent ends true and the object is set active whether or not
 * the rundown is revealed.
 */
using CellMenu;
using UnityEngine;

namespace RundownProgression.GameScripts;

public class TierMarkerScript: MonoBehaviour
{
    public CM_PageRundown_New Rundown;
    public bool m_permanent;
    
    public void Setup(CM_PageRundown_New NewRundown)
    {
        this.Rundown = NewRundown;
        this.m_permanent = false;
    }

    public void Update()
    {
        this.m_permanent = !Rundown.m_rundownIsRevealed;
        if (Rundown.m_rundownIsRevealed)
        {
            gameObject.SetActive(true);
            m_permanent = true;
        }

        if (m_permanent == true)
            gameObject.SetActive(true);
    }
}
