/*
 * Serializable member record: a numeric id plus aid, name and uid strings.
 */
using System;

[Serializable]
public class MemberDetailModel : BaseModel
{
    public int id;
    public string aid;
    public string name;
    public string uid;
}
