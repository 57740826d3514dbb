using UnityEngine;

namespace Lib.Vis
{
    /// <summary>
    /// Lays its child transforms out as cells of Rows x Col, centered on the grid, CellSize apart
    /// </summary>
    public class Grid : MonoBehaviour
    {
        public int Rows = 1;
        public int Col = 1;
        public Vector2 CellSize = Vector2.one;

        public Transform GetCell(int index)
        {
            return transform.GetChild(index);
        }

        public int GetCellCount()
        {
            return transform.childCount;
        }

        /// <summary>
        /// Adds cells until there are Rows x Col, and places them row by row from the top left.
        /// </summary>
        public void Layout()
        {
            int count = Rows * Col;
            while (transform.childCount < count)
            {
                var cell = new GameObject("Cell" + transform.childCount);
                cell.transform.SetParent(transform, false);
            }
            for (int i = 0; i < count; i++)
            {
                int row = i / Col;
                int col = i % Col;
                float x = (col - (Col - 1) * 0.5f) * CellSize.x;
                float y = ((Rows - 1) * 0.5f - row) * CellSize.y;
                GetCell(i).localPosition = new Vector3(x, y, 0f);
            }
        }
    }
}
