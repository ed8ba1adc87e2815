/*
 * Tests for Util's DataSet and DataTable helpers. MakeTable returns a fresh three-row table with
 * one column per value type, and its middle row is DBNull in every column but Id, so a single
 * fixture covers both present and null values. The typed GetDataRow readers are checked through
 * their column-name, DataColumn and DataRowView overloads. They return empty values for DBNull,
 * and the SafeConvert functions do the same for unconvertible input. Further tests insert rows at
 * the top, join column values into text, write a tab-delimited file and turn a list into a table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Xunit;

namespace LanraZo.Util.Tests
{
  public class UtilDataTests
  {
    private static DataTable MakeTable()
    {
      DataTable table = new DataTable();
      table.Columns.Add("Id", typeof(int));
      table.Columns.Add("Name", typeof(string));
      table.Columns.Add("Price", typeof(decimal));
      table.Columns.Add("Weight", typeof(double));
      table.Columns.Add("When", typeof(DateTime));
      table.Columns.Add("Active", typeof(bool));
      table.Rows.Add(1, "one", 1.5m, 2.25, new DateTime(2020, 5, 6), true);
      // Row 2 drives the empty-value checks; in later output it appears as an empty field or is
      // skipped.
      table.Rows.Add(2, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
      table.Rows.Add(3, "three", 3m, 3.0, new DateTime(2021, 1, 2), false);
      return table;
    }

    [Fact]
    public void ReadsDataSetsAndRows()
    {
      DataSet data = new DataSet();
      // An empty DataSet counts as holding no data; after a populated table is added, it does.
      Assert.False(Util.ContainsData(data));
      DataTable table = MakeTable();
      data.Tables.Add(table);
      Assert.True(Util.ContainsData(data));

      DataRow row = table.Rows[0];
      // DefaultView[0] is the same first row seen as a DataRowView, so each reader is checked
      // through its name, column and view overloads.
      DataRowView view = table.DefaultView[0];
      Assert.Equal("one", Util.GetDataRowString(row, "Name"));
      Assert.Equal("one", Util.GetDataRowString(row, table.Columns["Name"]));
      Assert.Equal("one", Util.GetDataRowString(view, "Name"));
      Assert.Equal(1, Util.GetDataRowInt(row, "Id"));
      Assert.Equal(1, Util.GetDataRowInt(row, table.Columns["Id"]));
      Assert.Equal(1, Util.GetDataRowInt(view, "Id"));
      Assert.Equal(1.5m, Util.GetDataRowDecimal(row, "Price"));
      Assert.Equal(1.5m, Util.GetDataRowDecimal(row, table.Columns["Price"]));
      Assert.Equal(1.5m, Util.GetDataRowDecimal(view, "Price"));
      Assert.Equal(2.25, Util.GetDataRowDouble(row, "Weight"));
      Assert.Equal(2.25, Util.GetDataRowDouble(row, table.Columns["Weight"]));
      Assert.Equal(2.25, Util.GetDataRowDouble(view, "Weight"));
      Assert.Equal(new DateTime(2020, 5, 6), Util.GetDataRowDateTime(row, "When"));
      Assert.Equal(new DateTime(2020, 5, 6), Util.GetDataRowDateTime(row, table.Columns["When"]));
      Assert.Equal(new DateTime(2020, 5, 6), Util.GetDataRowDateTime(view, "When"));
      Assert.True(Util.GetDataRowBoolean(row, "Active"));
      Assert.True(Util.GetDataRowBoolean(row, table.Columns["Active"]));
      Assert.True(Util.GetDataRowBoolean(view, "Active"));
    }

    [Fact]
    public void DBNullAndUnconvertibleValuesGiveEmptyValues()
    {
      DataTable table = MakeTable();
      DataRow row = table.Rows[1];
      DataRowView view = table.DefaultView[1];
      Assert.Equal("", Util.GetDataRowString(row, "Name"));
      Assert.Equal("", Util.GetDataRowString(view, "Name"));
      Assert.Equal(0m, Util.GetDataRowDecimal(row, table.Columns["Price"]));
      Assert.Equal(0m, Util.GetDataRowDecimal(view, "Price"));
      Assert.Equal(0, Util.GetDataRowDouble(row, "Weight"));
      Assert.Equal(DateTime.MinValue, Util.GetDataRowDateTime(row, "When"));
      Assert.Equal(DateTime.MinValue, Util.GetDataRowDateTime(view, "When"));
      // A DBNull boolean reads as false, the same value a stored false gives.
      Assert.False(Util.GetDataRowBoolean(row, "Active"));
      Assert.False(Util.GetDataRowBoolean(view, "Active"));

      // Instead of throwing on input they cannot convert, these return the type's empty value,
      // e.g. "abc" gives 0m and "not a date" gives DateTime.MinValue.
      Assert.Equal(0m, Util.SafeConvertDecimal("abc"));
      Assert.Equal(0, Util.SafeConvertInt("abc"));
      Assert.Equal(0, Util.SafeConvertDouble(new object()));
      Assert.Equal(DateTime.MinValue, Util.SafeConvertDateTime("not a date"));
    }

    [Fact]
    public void InsertsFirstRows()
    {
      DataTable table = new DataTable();
      table.Columns.Add("Id", typeof(int));
      table.Columns.Add("Name", typeof(string));
      table.Rows.Add(5, "five");
      // The new row holding "(none)" goes to index 0, and the existing "five" row moves to index
      // 1.
      Util.InsertFirstRow(table, 0, "(none)");
      Assert.Equal("(none)", table.Rows[0]["Name"]);
      Assert.Equal("five", table.Rows[1]["Name"]);

      DataTable texts = new DataTable();
      texts.Columns.Add("A", typeof(string));
      texts.Columns.Add("B", typeof(string));
      Util.InsertFirstRow(texts, "a", "b");
      // The second call supplies only one value; it lands in column A at index 0, while the
      // earlier a/b row moves to index 1.
      Util.InsertFirstRow(texts, "first");
      Assert.Equal("first", texts.Rows[0]["A"]);
      Assert.Equal("b", texts.Rows[1]["B"]);
    }

    [Fact]
    public void TurnsTablesToTextAndListsToTables()
    {
      DataTable table = MakeTable();
      // The separator defaults to a comma, and the DBNull name in row 2 is skipped, so three rows
      // give two values; with Id all three appear.
      Assert.Equal("one,three", Util.GetDelimitedColumnData(table, "Name"));
      Assert.Equal("1;2;3", Util.GetDelimitedColumnData(table, "Id", ";"));
      Assert.Equal(new object[] { "one", "three" }, Util.GetArrayListColumnData(table, "Name").ToArray());

      string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
      // The names are lower case while the columns are Id and Name, yet the file then holds
      // exactly those two columns: the listed columns are the ones kept, matched regardless of
      // case.
      Util.RemoveColumnsFromTable(table, new string[] { "id", "name" });
      Util.WriteTableToDelimitedFile(file, table);
      // The first line is the header of column names; fields are separated by tabs, and DBNull is
      // written as an empty field, as in "2\t".
      Assert.Equal(new string[] { "Id\tName", "1\tone", "2\t", "3\tthree" }, File.ReadAllLines(file));

      List<ListItemNameInt> items = new List<ListItemNameInt> { new ListItemNameInt(7, "seven") };
      // The single ListItemNameInt yields a table with two columns, Id and Text, filled from the
      // item's number and name.
      DataTable listTable = Util.ListToTable(items);
      Assert.Equal(2, listTable.Columns.Count);
      Assert.Equal("seven", listTable.Rows[0]["Text"]);
      Assert.Equal(7, listTable.Rows[0]["Id"]);
    }
  }
}
