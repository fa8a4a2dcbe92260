using System.Collections.Generic;

// A set of option buttons; with OnlyAllowOneActive they act as one choice
[System.Serializable]
public class OptionHandlerGroups
{
	public bool OnlyAllowOneActive;
	public List<OptionsButtonHandler> OptionButtonHandlers = new List<OptionsButtonHandler>();
}
