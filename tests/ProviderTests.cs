using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Xunit;

namespace EVMETOR.ElectronicScale.Dll14.Tests
{
    public class ProviderTests
    {
        private static readonly Scale _scale = new Scale();

        private const string Columns = "id,item_no,item_subno,item_name,unit_no,item_rem,partno,sale_price,weighing,bartype,price_factor,vip_price";

        private static DataTable Table(string columns, params string[] rows)
        {
            DataTable table = new DataTable();
            foreach (string column in columns.Split(','))
            {
                table.Columns.Add(column);
            }
            foreach (string row in rows)
            {
                table.Rows.Add(row.Split(','));
            }
            return table;
        }

        /// <summary>
        /// Downloads to the scale stand-in; returns Download's result and the lines that the scale received.
        /// </summary>
        private static (string, List<string>) Send(DataTable products, DataTable balanceItem, bool isInternalCode)
        {
            Task<List<string>> received = Task.Run(_scale.Receive);
            string result = Provider.Download("127.0.0.1", products.Select(), balanceItem, isInternalCode);
            Assert.True(received.Wait(5000), "the scale saw no end of the connection");
            return (result, received.Result);
        }

        [Fact]
        public void SendsEveryProductWithoutScaleItemList()
        {
            (string result, List<string> lines) = Send(Table("id,item_no,item_subno,item_name,unit_no,partno,sale_price,weighing,bartype,price_factor,vip_price",
                "00123,A1,S1,苹果,kg,01,12.50,1,13,0,5", "000,A2,S2,鸡蛋,个,02,0.80,2,13,0.5,5", "7,A3,S3,面包,袋,03,6,计数,18,1,4", "8,A4,S4,奶,盒,04,3,1,13,,2"), null, false);
            Assert.Equal("", result);
            Assert.Equal(new[]
            {
                "123\t苹果\tkg\t\tA1\t01\t12.50\t50\t0\t0\t0\t13",
                "000\t鸡蛋\t个\t\tA2\t02\t0.80\t10\t0\t1\t0\t13",
                "7\t面包\t袋\t\tA3\t03\t6\t4\t0\t1\t0\t18",
                "8\t奶\t盒\t\tA4\t04\t3\t20\t0\t0\t0\t13",
            }, lines);
        }

        [Fact]
        public void SendsOnlyScaleItemsAndInternalCodes()
        {
            (string result, List<string> lines) = Send(Table(Columns, "1,A1,S1,苹果,kg,r,01,9,1,13,1,5", "2,O'Neil,S2,鸡蛋,个,r,02,9,1,13,1,5", "3,A3,S3,面包,袋,r,03,9,1,13,1,5"),
                Table("item_no", "O'Neil", "A3"), true);
            Assert.Equal("", result);
            Assert.Equal(new[] { "S2", "S3" }, lines.ConvertAll(l => l.Split('\t')[4]));
        }

        [Fact]
        public void ReturnsFailuresAsText()
        {
            Assert.StartsWith("佰伦斯LNA设置IP地址失败", Provider.Download("", Table(Columns, "1,A1,S1,苹果,kg,r,01,9,1,13,1,5").Select(), null, false));

            (string result, List<string> lines) = Send(Table(Columns, "12a,A1,S1,苹果,kg,r,01,9,1,13,1,5"), null, false);
            Assert.Contains("12a", result);
            Assert.Empty(lines);

            (result, lines) = Send(Table(Columns, "1,A1,S1,苹果,kg,r,01,abc,1,13,1,5"), null, false);
            Assert.NotEqual("", result);
            Assert.Empty(lines);
        }
    }
}
