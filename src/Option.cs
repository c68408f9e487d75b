/// <summary>
/// One dialog option as the dialog GUI lists it: the text shown and the name of the dialog script
/// function that runs when it is picked ("Option1", "Option2", ...).
/// </summary>
public class Option
{
	public string optionText;
	public string optionFunction;

	public Option(string optionText, string optionFunction)
	{
		this.optionText = optionText;
		this.optionFunction = optionFunction;
	}
}
