/*
 * A palette is an ordered list of named colours, each storing alpha, red, green and blue channels
 * as integers.
 */
using System.Collections.Generic;

namespace LMObjectsFactoryCommon
{
    public class Palette
    {
        public List<PaletteColor> PaletteColors { get; set; } = new List<PaletteColor>();
    }

    public class PaletteColor
    {
        public string Name { get; set; }
        public int A { get; set; }
        public int R { get; set; }
        public int G { get; set; }
        public int B { get; set; }
    }
}
