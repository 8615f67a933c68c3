/// <summary>
/// Enum of four values, hidden, loading, showing and shouldHide, numbered 0 to 3.
/// </summary>
public enum BannerAdState
{
    hidden,
    loading,
    showing,
    shouldHide,
}
