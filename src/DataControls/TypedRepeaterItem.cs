/*
 * Base container for one repeater row, carrying a typed data item that IDataItemContainer also
 * exposes as object for binding expressions.
 */
using System.Web.UI;

namespace Fentevan.Web.DataControls {
    public abstract class TypedRepeaterItem<TEntity> : Control, IDataItemContainer, INamingContainer {
        
        public TEntity DataItem { get; set; }
        object IDataItemContainer.DataItem { get { return DataItem; } }
        public int DataItemIndex { get; set; }
        public int DisplayIndex { get; set; }
    }
}
