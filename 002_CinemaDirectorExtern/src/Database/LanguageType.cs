/*
 * Languages numbered from zero in order; Localize stores the number in PlayerPrefs.
 */
namespace Database
{
	/// <summary>
	/// 根据《本地化工具操作流程.docx》制定
	/// </summary>
	public enum LanguageType
	{
		chs=0,
		cht,
		en,
		third_party,
		enu,
		tha,
		rus,
		kor,
		jpn,
		vietnam,
		version,
	}
}
