/*
 * Pools of sprite cell indices on a gx×gy grid, read row by row. A masked library groups cells by
 * the mask character found at each position in a pattern string, while an unmasked one puts every
 * cell under the empty key. Get draws a random index and leaves it in the pool. Next draws and
 * removes it, so repeated calls on one key give distinct cells.
 */
using System.Collections.Generic;
using Engine;

namespace Game {
    internal static class SpriteLibs {

        public static Lib CharsB = new Lib("mf",
            "mmmffffffmfmmmmffffmmfmffffm00mfmmmmf00ffffmm0f0ffmmffffm0mfffmmmfmffm0fm0m000mmm", gx:9, gy:9);

        public static Lib CharsA = new Lib("mf",
            "mfm000fffmffmmffffmmmmfm0fffffmf0mmfffffff0mfffmfmmmmf0mmmmm0fm0mf0f0mmfmmmm0fmmm"
            ,gx:9, gy:9);


        public static Lib Fingerprints = new Lib(gx:9, gy:9);
        public static Lib Footprints = new Lib(gx:9, gy:9);
        public static Lib Cigbutts = new Lib(gx:9, gy:9);
        public static Lib Buttons = new Lib(msk:"u", pat:
            "uu0u" +
            "uuuu" +
            "uuu0" +
            "0uuu"
            , gx:4, gy:4);








        public class Lib {

            Dictionary<string, List<int>> sprites = new Dictionary<string, List<int>>();


            public Lib(string msk, string pat, int gx=9, int gy=9) {


                foreach(char c in msk)
                    sprites.Add(c.ToString(), new List<int>());



                for(int y=0; y<gy; y++)
                    for(int x=0; x<gx; x++) {

                        // The index is y*gx+x; in the 4×4 Buttons grid, row 1 column 2 is 6.
                        // Characters not in the mask are skipped, so those cells can never be
                        // drawn.
                        string c = pat[y*gx+x].ToString();
                        List<int> ints;
                        if(sprites.TryGetValue(c, out ints)) {
                            ints.Add(y * gx + x);
                        }
                    }





            }


            public Lib(int gx=9, int gy=9) {

                List<int> ints = new List<int>();
                sprites.Add(string.Empty, ints);


                for(int y=0; y<gy; y++)
                    for(int x=0; x<gx; x++) {
                        ints.Add(y * gx + x);

                    }
            }




            /// <summary>
            /// msk must be a key the constructor created: the empty key for unmasked libraries, or
            /// a mask character.
            /// </summary>
            public int Get(string msk = "") {
                return Rand.Rnd<int>(sprites[msk]);
            }


            public int Next(string msk = "") {

                int i = Rand.Rnd<int>(sprites[msk]);
                sprites[msk].Remove(i);
                return i;

            }



        }



    }
}
