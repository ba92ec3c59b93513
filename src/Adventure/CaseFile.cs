/*
 * Lays out visuals on a coarse grid of cells. AddVisual rounds pixel rectangles to cell counts and
 * marks those cells occupied. FindSlot scans free rectangles row by row and takes the first free
 * one, or the best-scoring one when an evaluator is set. InitGrid must run first to size the grid,
 * and ClearGrid empties every cell between layouts. EvalPinned scores slots by how close they are
 * to a card's last position.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Engine;
using Drama;

namespace Adventure
{
    internal class CaseFile
    {
    }

    internal class CaseGrid : Visual
    {
        public delegate int EvalGrid(CaseGrid cg, InfoCard vis, int x, int y);
        
        /// <summary>
        /// Cell size in pixels; AddVisual divides both positions and sizes by these.
        /// </summary>
        public int xstep = 55;
        public int ystep = 45;
        public int factor = 4;
		
        int [] lines;
        Visual[,] grid;
        int gw;
        int gh;

        public List<CaseFile> filter;

        public List<InfoCard> related = new List<InfoCard>();
        public List<InfoCard> unrelated = new List<InfoCard>();


        public bool has_pinned;
        
        public CaseGrid()
        {
        }

        public void InitGrid(int w, int h)
        {
            this.grid = new Visual[w, h];
            this.gw = w;
            this.gh = h;
        }

        public void ClearGrid()
        {
            for (int x = 0; x < gw; x++)
            {
                for (int y = 0; y < gh; y++)
                {
                    this.grid[x, y] = null;
                }
            }
        }

        public void AddVisualGrid(Visual vis, int xo, int yo, int w = 1, int h = 1)
        {
            for (int x = 0; x < w; x++)
            {
                for (int y = 0; y < h; y++)
                {
                    // Cells past the right or bottom edge are skipped, so a visual overlapping the
                    // border is clipped.
                    if (xo + x < gw && yo + y < gh)
                    {
                        this.grid[xo + x, yo + y] = vis;
                    }
                }
            }
        }

        public void AddVisual(Visual vis, int xo, int yo, int w, int h)
        {
            // Rounds the pixel size to the nearest cell count, with a minimum of one. With xstep
            // 55, a width of 80 gives (80 + 27) / 55 = 1, and a width of 110 gives 137 / 55 = 2.
            w = Math.Max(1, (w + xstep / 2) / xstep);
            h = Math.Max(1, (h + ystep / 2) / ystep);

            // Positions truncate to the containing cell, so an x of 120 maps to column 2.
            xo /= xstep;
            yo /= ystep;

            AddVisualGrid(vis, xo, yo, w, h);
        }

        public bool TestGrid(int xo, int yo, int w = 1, int h = 1)
        {
            for (int x = 0; x < w; x++)
            {
                for (int y = 0; y < h; y++)
                {
                    // There is no bounds check here; FindSlot's loop limits keep the tested
                    // rectangle inside the grid.
                    if (this.grid[xo + x, yo + y] != null)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        // Weights:
        // Minimize positioning change
        public static int EvalPinned(CaseGrid cg, InfoCard c, int x, int y)
        {
            x -= c.lastx;
            y -= c.lasty;

            // Closer slots score higher: with last position (3, 2) and slot (5, 2), the score is
            // 10000000 - 4 = 9999996.
            return 10000000 - x * x - y * y;
        }

        public int FindSlot(InfoCard card, ref int bx, ref int by, int w = 1, int h = 1)
        {
            // Starting at 0 means a slot with a negative score is never taken. If nothing
            // qualifies, 0 is returned and bx and by keep their input values.
            int be = 0;

            for (int y = 0; y < this.gh + 1 - h; y++)
            {
                for (int x = 0; x < this.gw + 1 - w; x++)
                {
                    if (TestGrid(x, y, w, h))
                    {
                        int e = 1;

                        if (eval != null)
                        {
                            e = eval(this, card, x, y);
                        }

                        // Because the test is >=, a tie goes to the later slot in scan order.
                        if (e >= be)
                        {
                            bx = x;
                            by = y;
                            be = e;

                            // Without an evaluator every free slot scores 1, so the first one
                            // found is returned.
                            if (eval == null)
                            {
                                return be;
                            }
                        }
                    }
                }
            }
            return be;
        }

        EvalGrid eval;
    }

}
