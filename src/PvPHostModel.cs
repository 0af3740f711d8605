/*
 * Serializable host data: ver and aid strings plus pvpserver, a list of strings.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PvPHostModel : BaseModel
{
	public string ver;
	public string aid;
	public List<string> pvpserver;
}
