/*
 * Chooses the storage device selector's response, where None is 0 and so is the default.
 */
namespace MahjongMoves
{
    public enum StorageDeviceSelectorEventResponse
    {
        None,
        Prompt,
        Force
    }
}
