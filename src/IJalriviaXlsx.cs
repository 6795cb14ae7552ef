/*
 * Interface that maps a text ID, with an optional sheet ID, to string parameters.
 */
using System.Collections.Generic;

public interface IJalriviaXlsx
{
	Dictionary<string, string> getParam(string textid, string sheetid = "");
}
