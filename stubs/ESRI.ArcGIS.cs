// Stand-in for ArcGIS, written for this project: the runtime binding of ArcObjects (ESRI.ArcGIS).
// ArcGIS itself can't be had here; this binds nothing but remembers which product was asked for.

namespace ESRI.ArcGIS
{
    /// <summary>
    /// The ArcGIS products whose runtime a process can bind to.
    /// </summary>
    public enum ProductCode
    {
        Engine,
        Desktop,
        Server,
    }

    /// <summary>
    /// Binds the process to the runtime of one ArcGIS product.
    /// </summary>
    public static class RuntimeManager
    {
        private static ProductCode? m_eBoundProduct;

        /// <summary>
        /// Binds the runtime of the product; false when the process is bound to another product already.
        /// </summary>
        public static bool Bind(ProductCode eProduct)
        {
            // Only records the product; ArcGIS actually loads its runtime.
            if (m_eBoundProduct == null)
            {
                m_eBoundProduct = eProduct;
            }
            return m_eBoundProduct == eProduct;
        }
    }
}
