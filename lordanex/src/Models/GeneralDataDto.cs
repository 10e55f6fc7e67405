/*
 * Declares an empty model class in the lordanex models namespace.
 */
using Newtonsoft.Json;
using Polly;
using Refit;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace lordanex.Models
{
    public class GeneralDataDto
    {
      
    }

}
