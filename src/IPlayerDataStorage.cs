/// <summary>
/// Storage contract for PlayerData: Save reports success as a bool, and Load returns the data.
/// </summary>
public interface IPlayerDataStorage
{
    bool Save(PlayerData playerData);
    PlayerData Load();
}
