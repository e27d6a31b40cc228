/*
 * Stores an integer order value that can be set from either of two enums, with each setter
 * returning the stored number, and casts an integer back to LrdAssetOrderSetting.
 */
namespace Days.ClientApplication;

public class LrdAssetOrderSettingAdditional
{
    public int Value { get; private set; }

    public int SetValue(LrdAssetOrderSetting order)
    {
        Value = (int)order;
        return Value;
    }

    public int SetValue(LrdAssetOrderSettingAdditionalEnum order)
    {
        this.Value = (int)order;
        return Value;
    }

    public LrdAssetOrderSetting IntToLrdAssetOrderSetting(int order)
    {
        try
        {
            return (LrdAssetOrderSetting)order;
        }
        catch
        {
            return LrdAssetOrderSetting.LrdAssetOrderSettingShootDate;
        }
    }
}
