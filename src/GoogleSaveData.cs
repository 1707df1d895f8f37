/// <summary>
/// Holds a service data object and a current user object, both created on construction.
/// </summary>
public class GoogleSaveData
{
    public ServiceData sData = new ServiceData();
    public CurrentUser cUser = new CurrentUser();
}
