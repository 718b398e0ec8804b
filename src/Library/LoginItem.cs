namespace CatChecker.Library
{
    /// <summary>
    /// The host's login data, handed to every add-in's Start. The library reads none of it.
    /// </summary>
    public class LoginItem
    {
    }
}
