/*
 * Pairs a resource key with its ResX data node, fixed at construction, so the resx generator can
 * report each entry it rejects or cannot emit.
 */
using System.Resources;

namespace SydeLor.VS.Extensions
{
    /// <summary>
    /// Represents resource data with errors
    /// </summary>
    public class ErrorData
    {
        private readonly string _resourceKey;
        private readonly ResXDataNode resXDataNode_;
        /// <summary>
        /// Neither argument is checked, so the key may be null.
        /// </summary>
        public ErrorData(string resourceKey, ResXDataNode resXDataNode) {
            _resourceKey = resourceKey;
            resXDataNode_ = resXDataNode;
        }

        public string ResourceKey { get { return _resourceKey; } }
        public ResXDataNode ResXDataNode { get { return resXDataNode_; } }
    }
}
