/// <summary>
/// Các manager: một đối tượng duy nhất, tạo khi dùng lần đầu
/// </summary>
public class ManagerSingleton<T> : Singleton<T> where T : class, new()
{
}
