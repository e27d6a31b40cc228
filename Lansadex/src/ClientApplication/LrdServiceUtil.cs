/*
 * Builds a list of service names with host and port. Local entries come from subfolders of
 * GetEHPath whose names match a serviceEnum string value, each paired with localhost and its
 * configured port. The shared server entry comes from the first API gateway returned by service
 * discovery.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Days.LrdUtility;

namespace Days.ClientApplication
{
  public class LrdServiceUtil
  {
    public static async Task<List<(string name, string ip, ushort port)>> GetServicePortList()
    {
      return await Task.Run(async () =>
      {
        EHServiceUtility.ServiceDiscoveryHelper.GetServerAPIGatewayService();

        var path = Days.LrdUtility.LrdFileOperation.GetEHPath();
        var dirs = System.IO.Directory.GetDirectories(path, "", SearchOption.TopDirectoryOnly);

        var ar = Enum.GetValues(typeof(EHServiceUtility.serviceEnum)).Cast<EHServiceUtility.serviceEnum>().ToArray();

        List<(string name, string ip, ushort port)> resultList = new();
        dirs.ForEach(dir =>
        {
          var servicefoledrname = ar.FirstOrDefault(p=>EHServiceUtility.CommonAttribute.GetStringValue(p) == Path.GetFileName(dir));
          if (servicefoledrname != EHServiceUtility.serviceEnum.Unknown)
          {
            var port = (EHServiceUtility.EHServiceUtil.GetServicePortSetting(servicefoledrname, false));            
            resultList.Add((EHServiceUtility.CommonAttribute.GetStringValue(servicefoledrname), "localhost", port));
          }
        });

        var ag = await EHServiceUtility.ServiceDiscoveryHelper.GetServerAPIGatewayInfo();
        if (ag?.Count > 0)
        {
           var ip = EHServiceUtility.ServiceDiscoveryHelper.UInt32IPToString(ag[0].ip);
           resultList.Add(("Shared Server", ip, ag[0].port));
        }
        else
        {
          resultList.Add(("Shared Server", "0.0.0.0", 1230));
        }


        return resultList;
      });
    }
  }
}
