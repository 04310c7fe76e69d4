/// <summary>
/// Declares one method, OnSignedInToGooglePlayServices, for implementers to handle that sign-in.
/// </summary>
public interface IPsdkCrossDevicePersistencyInternal
{
    void OnSignedInToGooglePlayServices();
}
