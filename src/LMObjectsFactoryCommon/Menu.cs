/*
 * A menu node with an instance name, page text and properties, nesting child menus as a tree.
 */
using System.Collections.Generic;

namespace LMObjectsFactoryCommon
{
    public class Menu
    {
        public string InstanceName { get; set; }
        public string InnerPag { get; set; }
        public PropertyBag PropertyBag { get; set; } = new PropertyBag();
        public List<Menu> Children { get; set; } = new List<Menu>();
    }
}
