/// <summary>
/// Message header; the constructor resets cmd from its initializer's 1 to 0 and fills cos, aver,
/// osv and debug.
/// </summary>
public class HeaderModel : BaseModel
{
    public int cmd = 1;
    public string uid;
    public string aid;
    public string code;
    public string aver;
    public string cos;
    public string t;
    public string osv;
    public string sid;
    public int rate;
    public string debug;

    public HeaderModel()
    {
        cmd = 0;
        cos = "google";
        aver = Property.AppVersion;
        osv = "4.0.1";
        debug = "KJ98ue";
    }
}
