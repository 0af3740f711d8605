/*
 * Serializable member record with only a name and a uid.
 */
using System;

[Serializable]
public class MemberModel : BaseModel
{
    public string name;
    public string uid;
}
