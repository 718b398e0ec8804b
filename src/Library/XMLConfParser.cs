namespace CatChecker.Library
{
    /// <summary>
    /// An add-in's configuration, held by IPluginControl.conf. The library reads none of it.
    /// </summary>
    public class XMLConfParser
    {
    }
}
