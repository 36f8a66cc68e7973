namespace TemporaryInterfaces
{
	///<summary>
	///Text lookup by id, with up to three {n} replacements; TextProvider implements it.
	///</summary>
	public interface ITextProvider
	{
		string Text(string id);
		string Text(string id, string replaceText);
		string Text(string id, string replaceText0, string replaceText1);
		string Text(string id, string replaceText0, string replaceText1, string replaceText2);
	}
}
