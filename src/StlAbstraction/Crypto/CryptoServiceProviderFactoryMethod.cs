namespace ValleRia.StlAbstraction.Crypto
{
    /// <summary>
    /// Basic factory method for creating the appropiate Crypto Service Provider
    /// </summary>
    public class CryptoServiceProviderFactoryMethod
    {
        /// <summary>
        /// Creates the right <code>ICryptoServiceProvider</code> factory to which to call Create
        /// to obtain a new provider to execute hash operations. To obtain more information about
        /// the selected <code>ICryptoServiceProvider</code> factory you can check the 
        /// <code>ICryptoServiceProviderFactory</code> viable implementations.
        /// 
        /// <see cref="StandardCryptoServiceProviderFactory"/>
        /// </summary>
        /// <returns>The create.</returns>
        public static ICryptoServiceProviderFactory Create()
        {
            // Always hands out the standard factory. Callers depend only on
            // ICryptoServiceProviderFactory, so changing the implementation for the whole program
            // means changing this line.
            return new StandardCryptoServiceProviderFactory();
        }
    }
}
