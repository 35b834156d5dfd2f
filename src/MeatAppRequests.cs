/*
 * Defines two app-request kinds, a meat gift and a meat request. Each has its own type name and a
 * display message made of the sender's name followed by the first localized string for its key.
 */
using UnityEngine;

public class MeatGift : FBAppRequest
{
    public override string TypeName
    {
        get
        {
            return "meatGift";
        }
    }

    public override string DisplayMessage
    {
        get
        {
            string sentMeatText = GlobalStrings.Instance.DictOfStrings["friend-sent-meat"][0];
            return SenderName + sentMeatText;
        }
    }
}

public class MeatRequest : FBAppRequest
{
    public override string TypeName
    {
        get
        {
            return "meatRequest";
        }
    }

    public override string DisplayMessage
    {
        get
        {
            string sentMeatText = GlobalStrings.Instance.DictOfStrings["friend-asks-meat"][0];
            return SenderName + sentMeatText;
        }
    }

}
