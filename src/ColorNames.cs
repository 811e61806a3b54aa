using System.Collections.Generic;

namespace BennysMotorworks
{
    /// <summary>
    /// The game's names for its paint and wheel colours.
    /// </summary>
    public static class ColorNames
    {
        /// <summary>
        /// Shared by the Classic, Metallic and Pearl paint types, in the game's order.
        /// </summary>
        private static readonly string[] PaintColors =
        {
            "Black", "Carbon Black", "Graphite", "Anthracite Black", "Black Steel", "Dark Steel", "Silver",
            "Bluish Silver", "Rolled Steel", "Shadow Silver", "Stone Silver", "Midnight Silver",
            "Cast Iron Silver", "Red", "Torino Red", "Formula Red", "Lava Red", "Blaze Red", "Grace Red",
            "Garnet Red", "Sunset Red", "Cabernet Red", "Wine Red", "Candy Red", "Hot Pink", "Pfister Pink",
            "Salmon Pink", "Sunrise Orange", "Orange", "Bright Orange", "Gold", "Bronze", "Yellow",
            "Race Yellow", "Dew Yellow", "Dark Green", "Racing Green", "Sea Green", "Olive Green",
            "Bright Green", "Gasoline Green", "Lime Green", "Midnight Blue", "Galaxy Blue", "Dark Blue",
            "Saxon Blue", "Blue", "Mariner Blue", "Harbor Blue", "Diamond Blue", "Surf Blue",
            "Nautical Blue", "Racing Blue", "Ultra Blue", "Light Blue", "Chocolate Brown", "Bison Brown",
            "Creek Brown", "Umber Brown", "Maple Brown", "Beechwood Brown", "Sienna Brown", "Saddle Brown",
            "Moss Brown", "Woodbeech Brown", "Straw Brown", "Sandy Brown", "Bleached Brown",
            "Schafter Purple", "Spinnaker Purple", "Midnight Purple", "Bright Purple", "Cream", "Ice White",
            "Frost White"
        };

        /// <summary>
        /// Each paint type's colour names, where the position is the colour passed with that paint type:
        /// 0 Classic, 1 Metallic, 2 Pearl, 3 Matte, 4 Metal, 5 Chrome.
        /// </summary>
        public static readonly Dictionary<int, string[]> ColorMap = new Dictionary<int, string[]>
        {
            { 0, PaintColors },
            { 1, PaintColors },
            { 2, PaintColors },
            { 3, new[]
                {
                    "Black", "Gray", "Light Gray", "Ice White", "Blue", "Dark Blue", "Midnight Blue",
                    "Midnight Purple", "Schafter Purple", "Red", "Dark Red", "Orange", "Yellow", "Lime Green",
                    "Green", "Forest Green", "Foliage Green", "Olive Drab", "Dark Earth", "Desert Tan"
                }
            },
            { 4, new[] { "Brushed Steel", "Brushed Black Steel", "Brushed Aluminum", "Pure Gold", "Brushed Gold" } },
            { 5, new[] { "Chrome" } }
        };

        /// <summary>
        /// The wheel colours: each game colour id with its name, in the order the wheel colour list shows them.
        /// </summary>
        public static readonly Dictionary<int, string> SimpleColors = new Dictionary<int, string>
        {
            { 0, "Black" }, { 147, "Carbon Black" }, { 1, "Graphite" }, { 11, "Anthracite Black" },
            { 2, "Black Steel" }, { 3, "Dark Steel" }, { 4, "Silver" }, { 5, "Bluish Silver" },
            { 6, "Rolled Steel" }, { 7, "Shadow Silver" }, { 8, "Stone Silver" }, { 9, "Midnight Silver" },
            { 10, "Cast Iron Silver" }, { 27, "Red" }, { 28, "Torino Red" }, { 29, "Formula Red" },
            { 150, "Lava Red" }, { 30, "Blaze Red" }, { 31, "Grace Red" }, { 32, "Garnet Red" },
            { 33, "Sunset Red" }, { 34, "Cabernet Red" }, { 143, "Wine Red" }, { 35, "Candy Red" },
            { 135, "Hot Pink" }, { 137, "Pfister Pink" }, { 136, "Salmon Pink" }, { 36, "Sunrise Orange" },
            { 38, "Orange" }, { 138, "Bright Orange" }, { 37, "Gold" }, { 90, "Bronze" }, { 88, "Yellow" },
            { 89, "Race Yellow" }, { 91, "Dew Yellow" }, { 49, "Dark Green" }, { 50, "Racing Green" },
            { 51, "Sea Green" }, { 52, "Olive Green" }, { 53, "Bright Green" }, { 54, "Gasoline Green" },
            { 92, "Lime Green" }, { 141, "Midnight Blue" }, { 61, "Galaxy Blue" }, { 62, "Dark Blue" },
            { 63, "Saxon Blue" }, { 64, "Blue" }, { 65, "Mariner Blue" }, { 66, "Harbor Blue" },
            { 67, "Diamond Blue" }, { 68, "Surf Blue" }, { 69, "Nautical Blue" }, { 73, "Racing Blue" },
            { 70, "Ultra Blue" }, { 74, "Light Blue" }, { 96, "Chocolate Brown" }, { 101, "Bison Brown" },
            { 95, "Creek Brown" }, { 94, "Umber Brown" }, { 97, "Maple Brown" }, { 103, "Beechwood Brown" },
            { 104, "Sienna Brown" }, { 98, "Saddle Brown" }, { 100, "Moss Brown" },
            { 102, "Woodbeech Brown" }, { 99, "Straw Brown" }, { 105, "Sandy Brown" },
            { 106, "Bleached Brown" }, { 71, "Schafter Purple" }, { 72, "Spinnaker Purple" },
            { 142, "Midnight Purple" }, { 145, "Bright Purple" }, { 107, "Cream" }, { 111, "Ice White" },
            { 112, "Frost White" }
        };
    }
}
