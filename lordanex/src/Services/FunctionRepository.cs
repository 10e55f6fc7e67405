using System;
using System.Threading.Tasks;
using lordanex.Models;
using Refit;

namespace lordanex
{
    /// <summary>
    /// Wraps the Refit client of IFunctionService over the shared App.HttpClient, as
    /// DataRepository does for IDataService: a failed call is logged and returns an empty value.
    /// </summary>
    public class FunctionRepository : IFunctionService
    {
        public async Task<string> ServerTime(int timeOffset)
        {
            try { return await RestService.For<IFunctionService>(App.HttpClient).ServerTime(timeOffset).ConfigureAwait(false); } catch (Exception e) { App.AddLog("   * ServerTime " + e.Message); return string.Empty; }
        }

        public async Task<bool> SendSms([Body] SmsDto smsDto)
        {
            try { return await RestService.For<IFunctionService>(App.HttpClient).SendSms(smsDto).ConfigureAwait(false); } catch (Exception e) { App.AddLog("   * SendSms " + e.Message); return false; }
        }
    }
}
