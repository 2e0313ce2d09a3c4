namespace ValleRia.StlAbstraction.Crypto
{
    /// <summary>
    /// Creates ICryptoServiceProvider instances
    /// </summary>
    public interface ICryptoServiceProviderFactory
    {
        ICryptoServiceProvider Create();
    }
}
