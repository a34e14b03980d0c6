/// <summary>
/// Holds the Pangle SDK version constant and initialization callback delegate types.
/// </summary>
public abstract class PangleBase
{
    public const string PangleSdkVersion = "3.7.0.0";

    public delegate void PangleInitializeCallBack(bool success, string message);

    public delegate void InitializeSDK(PangleInitializeCallBack callback);
}
