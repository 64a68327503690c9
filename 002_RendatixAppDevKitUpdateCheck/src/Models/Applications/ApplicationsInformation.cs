using System.Collections.Generic;

namespace Rendatix.AppDevKit.UpdateCheck.Models.Applications
{
    /// <summary>
    /// An application to check: its name, product and language codes and one version per key.
    /// </summary>
    public class ApplicationsInformation
    {
        public string Name { get; }

        public string ProductCode { get; }

        public string LanguageCode { get; }

        public IReadOnlyList<ApplicationVersion> Versions { get; }

        public ApplicationsInformation(string name, string productCode, string languageCode, params ApplicationVersion[] versions)
        {
            this.Name = name;
            this.ProductCode = productCode;
            this.LanguageCode = languageCode;
            this.Versions = versions;
        }
    }
}
