using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace EVMETOR.ElectronicScale.Dll14
{
    /// <summary>
    /// 佰伦仕电子秤通讯类
    /// </summary>
    public class Provider
    {
        /// <summary>
        /// 价格传送类
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="items"></param>
        /// <param name="balanceItem"></param>
        /// <returns></returns>
        public static string Download(string ipAddr, DataRow[] items, DataTable balanceItem, bool isInternalCode)
        {
            Mdll.main oMain = new Mdll.main();
            try
            {
                string ipErrMsg = null;
                if (!oMain.SetIP(ipAddr, ref ipErrMsg))
                {
                    return "佰伦斯LNA设置IP地址失败，请检查秤或使用秤测试工具测试正常后重新设置！";
                }
                List<Mdll.DAL.goods> lst = new List<Mdll.DAL.goods>();
                foreach (DataRow oTmp in items)
                {
                    // With no scale item list (null or no rows), every product is sent; otherwise
                    // only products whose item_no appears in it. Single quotes are doubled so a
                    // name like O'Neil cannot break the filter expression.
                    if (balanceItem == null || balanceItem.Rows.Count <= 0 || balanceItem.Select("item_no = '" + oTmp["item_no"].ToString().Trim().Replace("'", "''") + "' ").Length > 0)
                    {
                        Mdll.DAL.goods oTemp = new Mdll.DAL.goods();
                        // Leading zeros are dropped, e.g. "00123" becomes "123"; an all-zero id
                        // such as "000" would become empty, so the trimmed original is kept
                        // instead.
                        oTemp.goodsid = oTmp["id"].ToString().TrimStart('0').Trim();//商品电子秤码
                        if (oTemp.goodsid == "")
                        {
                            oTemp.goodsid = oTmp["id"].ToString().Trim();
                        }
                        oTemp.goodsname = oTmp["item_name"].ToString();//名称
                        oTemp.unit = oTmp["unit_no"].ToString().Trim();//单位
                        try
                        {
                            // item_rem may be absent from the table, so a failure here is ignored
                            // and spell stays unset.
                            oTemp.spell = oTmp["item_rem"].ToString().Trim();//条码（自编码）  
                        }
                        catch { }
                        oTemp.item_no = isInternalCode ? oTmp["item_subno"].ToString().Trim() : oTmp["item_no"].ToString().Trim();//商品代码
                        oTemp.deptid = oTmp["partno"].ToString().Trim();//所属部类
                        oTemp.price = decimal.Parse(oTmp["sale_price"].ToString().Trim());//单价
                        // Products marked "2" or "计数" are sent as counted (1); everything else is
                        // weighed (0).
                        if (oTmp["weighing"].ToString().Trim() == "2" || oTmp["weighing"].ToString().Trim() == "计数")
                        {
                            oTemp.price_model = 1;
                        }
                        else
                        {
                            oTemp.price_model = 0;
                        }
                        oTemp.label_no = 0;
                        oTemp.barcode_type = int.Parse(oTmp["bartype"].ToString().Trim());//商品码种类
                        decimal price_factor = 0.1M;
                        if (oTmp.Table.Columns.Contains("price_factor"))
                        {
                            // A missing or zero factor falls back to 0.1, which also keeps the
                            // divisions below from dividing by zero.
                            price_factor = oTmp["price_factor"]?.ToString().Trim() == "" ? 0 : decimal.Parse(oTmp["price_factor"]?.ToString().Trim());
                            if (price_factor == 0)
                            {
                                price_factor = 0.1M;
                            }
                        }
                        if (oTmp.Table.Columns.Contains("vip_price"))
                        {
                            // The stored price is divided by the factor, e.g. 5.00 / 0.1 = 50.
                            oTemp.price2 = (decimal.Parse(oTmp["vip_price"].ToString().Trim()) / price_factor);//会员价
                        }
                        if (oTmp.Table.Columns.Contains("backup_sale_price"))
                        {
                            oTemp.price4 = (decimal.Parse(oTmp["backup_sale_price"].ToString().Trim()) / price_factor);//会员新加三价 备用售价
                        }
                        lst.Add(oTemp);
                    }
                }
                string transferErrMsg = null;
                if (!oMain.BeginTransferPLU(lst, ref transferErrMsg))
                {
                    // The connection is closed on both outcomes of the transfer.
                    oMain.CloseConnect();
                    return transferErrMsg;
                }
                oMain.CloseConnect();
                return "";
            }
            catch (Exception e)
            {//处理异常
                // Any parse or connection failure is returned as text, so a non-empty result
                // always means failure.
                oMain.CloseConnect();
                return e.Message;
            }
        }
    }
}
