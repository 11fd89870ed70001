/*
 * The root project model holds a version, a default page name, a palette, menus and objects; its
 * collections start empty rather than null.
 */
using System.Collections.Generic;

namespace LMObjectsFactoryCommon
{
    public class Projet
    {
        public string Version { get; set; }
        public string DefaultPageName { get; set; }
        public Palette Palette { get; set; } = new Palette();
        public List<Menu> Menus { get; set; } = new List<Menu>();
        public List<Objet> Objets { get; set; } = new List<Objet>();
    }
}
