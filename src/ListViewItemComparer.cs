/*
 * Orders ListView rows by the text of one subitem column, compared as strings, integers or dates,
 * and negates the result for descending order. Setting Column to the column already in use flips
 * the direction, so repeated header clicks alternate between ascending and descending. When a
 * per-column mode array is given, it overrides Mode at each comparison.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace SimpleReNamer
{
    public class ListViewItemComparer : IComparer
    {
        #region 各変数
        
        private int _column;
        private SortOrder _order;
        private ComparerMode _mode;
        private ComparerMode[] _columnModes;
        public int Column
        {
            get { return _column; }
            set
            {
                // Example: with column 2 Ascending, setting Column = 2 gives Descending, while
                // setting Column = 3 keeps Descending and only changes the column. None is never
                // toggled.
                if (_column == value)
                {
                    if (_order == SortOrder.Ascending)
                        _order = SortOrder.Descending;
                    else if (_order == SortOrder.Descending)
                        _order = SortOrder.Ascending;
                }
                _column = value;
            }
        }
        public SortOrder Order
        {
            get { return _order; }
            set { _order = value; }
        }
        public ComparerMode Mode
        {
            get { return this._mode; }
            set { this._mode = value; }
        }
        public ComparerMode[] ColumnModes
        {
            set { this._columnModes = value; }
        }

        #endregion

        #region コンストラクタ

        public ListViewItemComparer(int col, SortOrder ord, ComparerMode cmod)
        {
            _column = col;
            _order = ord;
            _mode = cmod;
        }
        public ListViewItemComparer()
        {
            _column = 0;
            _order = SortOrder.Ascending;
            _mode = ComparerMode.String;
        }

        #endregion

        #region 判定

        public int Compare(object x, object y)
        {
            int comp = 0;
            ListViewItem lviX = (ListViewItem)x;
            ListViewItem lviY = (ListViewItem)y;
            // モード:文字列、整数、日付、時刻
            if (_columnModes != null && _columnModes.Length > _column)
                _mode = _columnModes[_column];
            // The mode taken from ColumnModes is written into _mode, so Mode afterwards reports
            // the last compared column's mode. Columns past the array's end reuse whatever _mode
            // holds.
            switch (_mode)
            {
                case ComparerMode.String:
                    comp = string.Compare(lviX.SubItems[_column].Text,
                        lviY.SubItems[_column].Text);
                    break;
                case ComparerMode.Integer:
                    // int.Parse throws on text that is not an integer, such as an empty cell, so
                    // every cell in an Integer column must parse.
                    comp = int.Parse(lviX.SubItems[_column].Text).CompareTo(
                        int.Parse(lviY.SubItems[_column].Text));
                    break;
                case ComparerMode.DateTime:
                    comp = DateTime.Compare(
                        DateTime.Parse(lviX.SubItems[_column].Text),
                        DateTime.Parse(lviY.SubItems[_column].Text));
                    break;
            }
            // With SortOrder.None every pair becomes 0, so all rows compare equal.
            if (_order == SortOrder.Descending)
                comp *= -1;
            else if (_order == SortOrder.Ascending && _order != SortOrder.None)
                comp *= 1;
            else if (_order == SortOrder.None)
                comp *= 0;
            return comp;
        }

        #endregion

        #region モード

        public enum ComparerMode
        {
            String, Integer, DateTime
        }

        #endregion
    }
}
