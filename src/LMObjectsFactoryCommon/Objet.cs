/*
 * A page object with a type, page text, optional sort position, properties and child objects.
 * Building one from a Menu shares that menu's PropertyBag instance, so later edits through either
 * are seen by both.
 */
using System.Collections.Generic;
using System.Linq;

namespace LMObjectsFactoryCommon
{
    public class Objet
    {
        public string Type { get; set; }
        public string InnerPag { get; set; }
        public int? OrderPosition { get; set; }
        public PropertyBag PropertyBag { get; set; } = new PropertyBag();
        public List<Objet> Children { get; set; } = new List<Objet>();

        public Objet()
        {
        }

        public Objet(Menu element)
        {
            InnerPag = element.InnerPag;
            PropertyBag = element.PropertyBag;
        }

        /// <summary>
        /// Returns every Mask value in list order: duplicates give several entries, and none gives
        /// an empty list.
        /// </summary>
        public List<string> GetMask()
        {
            return PropertyBag.Where(property => property.Name == "Mask").Select(property => property.Value).ToList();
        }
    }
}
