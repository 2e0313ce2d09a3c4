namespace ValleRia.StlAbstraction.Crypto
{
    /// <summary>
    /// Standard implementation of ICryptoServiceProviderFactory which returns
    /// a <code>StandardCryptoServiceProvider</code>.
    /// 
    /// <see cref="StandardCryptoServiceProvider"/>
    /// </summary>
    public class StandardCryptoServiceProviderFactory : ICryptoServiceProviderFactory
    {
        /// <summary>
        /// Creates an ICryptoServiceProvider.
        /// </summary>
        /// <returns>The create.</returns>
        public ICryptoServiceProvider Create()
        {
            // Returns a new provider on every call. The provider has no fields, so one instance
            // may equally be shared between callers.
            return new StandardCryptoServiceProvider();
        }
    }
}
