/*
 * Holds an email address returned by a service call.
 */
namespace MyCompanion.DataBase
{
    public class ResponseModel
    {
        public string Email { get; set; }
    }
}
