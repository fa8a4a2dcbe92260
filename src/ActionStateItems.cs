/*
 * Keeps ordered checks, each a settable flag with a fixed log message, and overwrites the flags by
 * index from a boolean list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionStateChecks
{
    public ActionStateChecks(bool inState, string inLogMessage)
    {
        State = inState;
        LogMessage = inLogMessage;
    }
    
    public bool State { get; set; }
    public string LogMessage { get; private set; }
}

public class ActionStateItems
{
    public List<ActionStateChecks> items = new List<ActionStateChecks>();
    
    public void UpdateItems(List<bool> inItems)
    {
        if(items.Count != inItems.Count) Debug.Log("Invalid inItem count!");
        
        // Stops at the shorter list, so 3 items and 5 inputs update only the 3 items; a mismatch
        // is only logged.
        for(int i = 0; i < items.Count && i < inItems.Count; i++)
        {
            items[i].State = inItems[i];
        }
    }
}
