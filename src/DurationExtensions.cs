using System;
using System.Reflection;

/// <summary>
/// Атрибут текста для Enum
/// </summary>
public class EnumDisplayTxt : Attribute
{
	/// <summary>
	/// Текст
	/// </summary>
	private string text;
	/// <summary>
	/// Текст
	/// </summary>
	public string Text
	{
		set { this.text = value; }
		get { return this.text; }
	}

	/// <summary>
	/// Конструктор
	/// </summary>
	public EnumDisplayTxt(string Text)
	{
		this.text = Text;
	}
}

/// <summary>
/// Расширения Enum
/// </summary>
public static class DurationExtensions
{

	/// <summary>
	/// Описание для Enum
	/// </summary>
	public static string ToDescription(this Enum en)
	{
		// Looks up the enum member by its name; a value that matches no named member finds nothing
		// and falls through to ToString.
		Type type = en.GetType();
		MemberInfo[] memInfo = type.GetMember(en.ToString());

		if (memInfo != null && memInfo.Length > 0)
		{
			// Only the first EnumDisplayTxt found is used, and its text is treated as a
			// LangManager key, not as display text.
			object[] attrs = memInfo[0].GetCustomAttributes(typeof(EnumDisplayTxt), false);

			if (attrs != null && attrs.Length > 0)
				return LangManager.Translate( ((EnumDisplayTxt)attrs[0]).Text );
		}

		// With no attribute the raw member name is shown untranslated.
		return en.ToString();
	}
}
