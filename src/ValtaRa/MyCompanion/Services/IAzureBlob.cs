using System.Threading.Tasks;

namespace MyCompanion.Services
{
    /// <summary>
    /// Photo storage in an Azure blob container; Url is the container address with its access
    /// signature, and Init must run after it is set.
    /// </summary>
    public interface IAzureBlob
    {
        string Url { get; set; }
        void Init();
        Task<string> UploadFile(string url);
        Task<string> DownLoadFile(string url);
        Task Delete(string file);
    }
}
