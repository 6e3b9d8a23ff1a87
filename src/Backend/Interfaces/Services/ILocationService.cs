/// <summary>
/// Contract for starting location tracking, optionally in a manual mode.
/// </summary>
public interface ILocationService
{
    void CreateGps(bool isManual = false);
}
