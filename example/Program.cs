// A short caller of Provider.Download in the place of the back-office program that loads the library:
// dotnet run --project example -- IP PRODUCTS.csv [SCALE_ITEMS.csv]
using System;
using System.Data;
using System.IO;
using EVMETOR.ElectronicScale.Dll14;

public class Program
{
    public static void Main(string[] args)
    {
        string result = Provider.Download(args[0], Read(args[1]).Select(), args.Length > 2 ? Read(args[2]) : null, false);
        Console.WriteLine(result == "" ? "The products were sent to the scale." : result);
    }

    /// <summary>
    /// Reads a CSV file into a DataTable: the first line holds the column names, every value is a string.
    /// </summary>
    private static DataTable Read(string path)
    {
        string[] lines = File.ReadAllLines(path);
        DataTable table = new DataTable();
        foreach (string column in lines[0].Split(','))
        {
            table.Columns.Add(column);
        }
        for (int i = 1; i < lines.Length; i++)
        {
            table.Rows.Add(lines[i].Split(','));
        }
        return table;
    }
}
