/*
 * Kinds of report line and their error codes, time stamping, line-break styles, and how a run's
 * log file is opened.
 */
namespace mrReplace
{
	public enum ReportType
	{
		Work,
		Comment,
		Error
	}

	public enum ReportCode
	{
		Null,
		FileNotFound,
		FileIsReadOnly,
		FileIsSystem,
		FileIsEmpty,
		UnknownFile,
		DirectoryNotFound
	}

	public enum ReportDateTime
	{
		NoDateTime,
		OnlyTime
	}

	// стиль перевода строки в файле
	public enum IndentType
	{
		NoIndents,
		Windows,
		Unix,
		Mac
	}

	public enum LastLogSettings
	{
		NoLog,
		Rewrite,
		Append
	}
}
