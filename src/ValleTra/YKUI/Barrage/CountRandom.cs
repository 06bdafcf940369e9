/*
 * Hands out random positions in a grid of numbered areas, 1 to 45 in row-major order for the
 * default 5 rows by 9 columns, and keeps a list of the areas still free. Count_Random takes a free
 * area, removes it and its left and right neighbours from the list, and returns a random point
 * inside its cell. AddRandom puts an area back and may restore its neighbours. When taking an area
 * empties the list, the list is refilled.
 */
using UnityEngine;
using System.Collections.Generic;


namespace ValleTra.YKUI.Barrage
{
    public class CountRandom
    {
        private float interval_width;
        private float interval_height;
        public int row = 5;
        /// <summary>
        /// The constructor builds the list from these values, so changing row or column afterwards
        /// leaves the list numbered for 5 by 9. This holds even through an object initializer,
        /// which runs after the constructor.
        /// </summary>
        public int column = 9;

        public int last_Random = -1;

        List<int> randon_Area = new List<int>();


        public CountRandom()
        {
            randon_Area.Clear();
            for (int i = 0; i < row; i++)
            {
                for (int j = 0; j < column; j++)
                {
                    // Area numbers start at 1: with i = 1 and j = 2 the area is 1*9 + 2 + 1 = 12.
                    int area_num = i * column + j + 1;
                    randon_Area.Add(area_num);
                }
            }
        }

        int Random_Area_Num()
        {
            int index = Random.Range(0, randon_Area.Count);
            last_Random =  randon_Area[index];

            return  last_Random;
        }
        /// <summary>
        /// Cell size is fixed from the first width and height seen while both intervals are zero,
        /// and the grid spans 80 percent of the width starting at -0.4*width. For width 900, height
        /// 500 and area 12: the column width is 80, the row height is 100, the row is (12-1)/9 = 1
        /// and the column is 11 % 9 = 2. So x lies in [-200, -120] and y in [50, 150].
        /// </summary>
        public Vector2 Count_Random(float width, float height, out int current)
        {
            if (interval_width == 0 && interval_height == 0)
            {
                interval_width = 0.8f * width / column;
                interval_height = height / row;
            }
            current = Random_Area_Num();

            RemoveRandon(current);

            int temp_x = (current - 1) / column;
            int temp_y = (current - 1) % column;
            Vector2 pos = new Vector2();
            pos.x = (Random.Range(temp_y * interval_width - width * 0.4f, (temp_y + 1) * interval_width - width * 0.4f));
            if (temp_x != 0)
            {
                pos.y = Random.Range(height * 0.5f - (temp_x + 1) * interval_height, height * 0.5f - temp_x * interval_height);
            }
            else
            {
                // The top row spans from one row height below the top edge up to 0.46*height
                // rather than 0.5*height.
                pos.y = Random.Range(height * 0.5f - interval_height, height * 0.46f);
            }
            return pos;
        }

        /// <summary>
        /// Under n % column, 1 marks the first column and 0 the last. A neighbour comes back only
        /// if it sits at the row edge or the area beyond it is free. For example, returning 5
        /// restores 6 when 7 is free, and restores 4 when 3 is free.
        /// </summary>
        public void AddRandom(int random)
        {
            Add(random);
            if (random % column != 0)
            {
                if ((random % column == column - 1) || randon_Area.Contains(random + 2))
                {
                    Add(random + 1);
                }
            }
            if (random % column != 1)
            {
                if ((random % column == 2) || randon_Area.Contains(random - 2))
                {
                    Add(random - 1);
                }
            }
        }

        void Add(int random)
        {
            if (!randon_Area.Contains(random))
            {
                randon_Area.Add(random);
            }
        }

        void Sub(int random)
        {
            if (randon_Area.Contains(random))
            {
                randon_Area.Remove(random);
            }
        }

        void RemoveRandon(int random)
        {
            if (randon_Area.Contains(random))
            {
                randon_Area.Remove(random);
                // Neighbours are removed only when the area itself was still free; an area in the
                // first or last column loses just its inner neighbour.
                if (random % column != 0)
                {
                    Sub(random + 1);
                }
                if (random % column != 1)
                {
                    Sub(random - 1);
                }
            }

            // The refill happens right after an area was taken. The inner break stops at
            // last_Random, so that area and the rest of its row are not added back; every other
            // row is added in full.
            if (randon_Area.Count == 0)
            {
                for (int i = 0; i < row; i++)
                {
                    for (int j = 0; j < column; j++)
                    {
                        int area_num = ( i* column + j + 1);
                        if (this.last_Random == area_num)
                        {
                        
                            break;
                        }
                      
                            randon_Area.Add(area_num);
                       
                    }
                }
            }
        }
    }

}
