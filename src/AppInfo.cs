// The answer of the app-update query; no field of it is read.
public class AppInfo
{
}
