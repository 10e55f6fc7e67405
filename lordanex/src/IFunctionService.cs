/*
 * Refit interface for two calls: server time for a given offset, and sending an SMS.
 */
using System.Threading.Tasks;
using lordanex.Models;
using Refit;

namespace lordanex
{
    public interface IFunctionService
    {
        [Get("/server/time/{timeOffset}")]
        Task<string> ServerTime(int timeOffset);

        [Post("/sms/send")]
        Task<bool> SendSms([Body]SmsDto smsDto);
    }
}
