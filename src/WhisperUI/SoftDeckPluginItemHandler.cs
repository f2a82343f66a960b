/*
 * Describes where a deck button sits by page, row, column and grid size, and pairs that location
 * with its control and a text setup callback.
 */
using Microsoft.UI.Xaml.Controls;
using System;

namespace WhisperUI;

public class SoftDeckLocation
{
    public int RowIndex
    {
        get; set;
    }

    public int ColumnIndex
    {
        get; set;
    }

    public int RowsCount
    {
        get; set;
    }

    public int ColumnsCount
    {
        get; set;
    }

    public int PageIndex
    {
        get; set;
    }

    public override string ToString()
    {
       // Keys only on page, row and column, so the grid counts play no part: page 2, row 0, column
       // 3 gives "2_0_3".
       return $"{this.PageIndex}_{this.RowIndex}_{this.ColumnIndex}";
    }
}

public class SoftDeckPluginItemHandler
{
    public  global::System.Action<string> SetupTextCallback
    {
        get; set; 
    }

    public Control Controller
    {
        get; set;
    }

    public SoftDeckLocation Location
    {
        get; set;
    }
}
