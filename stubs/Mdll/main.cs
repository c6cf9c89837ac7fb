// Small working replacement of the scale maker's library Mdll, which no registry serves: only the
// members that Provider.Download calls. It sends each goods as one line of tab-separated fields over
// TCP to the scale at the given IP, on the port in the setting SCALE_PORT (4001 when unset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Mdll
{
    public class main
    {
        private TcpClient _client;

        public bool SetIP(string ip, ref string errMsg)
        {
            try
            {
                _client = new TcpClient();
                _client.Connect(IPAddress.Parse(ip), int.Parse(Environment.GetEnvironmentVariable("SCALE_PORT") ?? "4001"));
                return true;
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                return false;
            }
        }

        public bool BeginTransferPLU(List<DAL.goods> lst, ref string errMsg)
        {
            DAL.goods bad = lst.FirstOrDefault(g => !ulong.TryParse(g.goodsid, out _));
            if (bad != null)
            {
                errMsg = "PLU number '" + bad.goodsid + "' is not a whole number";
                return false;
            }
            StreamWriter writer = new StreamWriter(_client.GetStream());
            foreach (DAL.goods g in lst)
            {
                writer.WriteLine(string.Join("\t", g.goodsid, g.goodsname, g.unit, g.spell, g.item_no, g.deptid, g.price, g.price2, g.price4, g.price_model, g.label_no, g.barcode_type));
            }
            writer.Flush();
            return true;
        }

        public void CloseConnect()
        {
            _client?.Close();
            _client = null;
        }
    }
}

namespace Mdll.DAL
{
    public class goods
    {
        public string goodsid, goodsname, unit, spell, item_no, deptid;
        public decimal price, price2, price4;
        public int price_model, label_no, barcode_type;
    }
}
