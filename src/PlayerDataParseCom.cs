/*
 * A Parse cloud object of class PlayerData exposing one string property, stored under the key
 * DisplayName.
 */
using Parse;

[ParseClassName("PlayerData")]
public class PlayerDataParseCom : ParseObject
{
    [ParseFieldName("displayName")]
    public string DisplayName
    {
        get { return GetProperty<string>("DisplayName"); }
        set { SetProperty(value, "DisplayName"); }
    }
}
