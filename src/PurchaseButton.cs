/*
 * A UI button tagged with the pack action, BUY or JOIN, that PackController runs when it fires.
 */
#region Using Directives

using UnityEngine;

#endregion Using Directives

public class PurchaseButton : UIButton 
{
    public PackController.eButtonIDs m_PackButtonID;
}
