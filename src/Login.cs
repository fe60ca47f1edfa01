using System.Security;

namespace Sysavik.NetViewer.Plugins.API;

public class Login
{
    /// <summary>
    /// Id -1, no user and no password.
    /// </summary>
    public static readonly Login Empty = new (-1, "", "", null);

    public readonly int Id;                  // Уникальный код
    public readonly string Name;
    public readonly string User;
    public readonly SecureString? Password;  // Остается зашифрованным в памяти

    public Login(int id, string name, string user, SecureString? password = null)
    {
        Id = id;
        Name = name;
        User = user;
        Password = password;
        // The password becomes read-only here. It is the caller's own instance, not a copy, so the
        // caller can no longer change it either.
        password?.MakeReadOnly();
    }

    /// <summary>
    /// Макросы в User: $(Address) - адрес сканирования, $(HostAddress) - первый IP-адрес хоста из Address
    /// </summary>
    public string GetFinalUser(string address) => ScannerUtils.ReplaceMacros(User, address, this);
}
