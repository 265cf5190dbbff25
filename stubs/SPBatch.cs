// Stands in for SharePoint 2007: SPWeb.ProcessBatchData (<Batch><Method ID><SetList/><SetVar Name="ID|Cmd|field"/></Method></Batch>, Cmd Save and Delete).
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public partial class SPWeb
    {
        const string FieldPrefix = "urn:schemas-microsoft-com:office:office#";

        // runs each Method; Save with ID "New" adds an item, Delete sends the item to the recycle bin
        public string ProcessBatchData(string strBatchData)
        {
            XElement batch = XElement.Parse(strBatchData);
            bool stopOnError = batch.Attr("OnError") == "Return";
            var results = new StringBuilder("<Results>");
            foreach (XElement method in batch.Elements("Method"))
            {
                string id = method.Attr("ID") ?? "";
                try
                {
                    string listRef = ((string)method.Element("SetList") ?? "").Trim();
                    XElement listXml = Xml.Elements("List").FirstOrDefault(l => Guid.TryParse(listRef, out Guid g) ? l.IsId(g) : l.Attr("Title") == listRef)
                        ?? throw new SPException("List does not exist. The page you selected contains a list that does not exist.");
                    SPList list = SPList.Get(listXml);
                    string Var(string name) => method.Elements("SetVar").FirstOrDefault(v => v.Attr("Name") == name)?.Value;
                    string itemId = Var("ID")?.Trim(), command = Var("Cmd")?.Trim();
                    SPListItem item;
                    switch (command)
                    {
                        case "Delete":
                            item = list.GetItemById(int.Parse(itemId));
                            SPRecycleBinItem.Recycle(item.Xml);
                            break;
                        case "Save":
                            item = itemId == "New" ? list.Items.Add() : list.GetItemById(int.Parse(itemId));
                            foreach (XElement setVar in method.Elements("SetVar").Where(v => v.Attr("Name").StartsWith(FieldPrefix)))
                                item[setVar.Attr("Name").Substring(FieldPrefix.Length)] = setVar.Value;
                            item.Update();
                            break;
                        default: throw new SPException("Invalid command: " + command);
                    }
                    results.Append(new XElement("Result", new XAttribute("ID", id), new XAttribute("Code", 0), new XElement("ID", item.ID)).ToString(SaveOptions.DisableFormatting));
                }
                catch (Exception ex)
                {
                    results.Append(new XElement("Result", new XAttribute("ID", id), new XAttribute("Code", -2147024809), new XElement("ErrorText", ex.Message)).ToString(SaveOptions.DisableFormatting));
                    if (stopOnError) break;
                }
            }
            return results.Append("</Results>").ToString();
        }
    }
}
