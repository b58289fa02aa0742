/*
 * Supplies fixed plugin settings through IGeneralConstantsService: a monitoring endpoint, release
 * type, connection interval, license module id, release version and component credentials, each as
 * a constant-valued property.
 */
using Plugin.Sdk.Interfaces;

namespace Plugin.App.Services
{
    public class GeneralConstantsService : IGeneralConstantsService
    {
        /// <summary>
        /// Same number as the PluginLicenseModuleId attribute on EntryPoint.
        /// </summary>
        public const int PluginLicense = 21016318;
        public const string Version = "0.1.1.32";

        public string SentryDsn => "https://SENTRY_PUBLIC_KEY@sentry.braleria.example/58";
        public string ReleaseType => "dev";
        public int ConectionInterval => 60;

        public int PluginLicenseModuleId => PluginLicense;

        public string IikoUserPin => "USER_PIN";

        public string ReleaseVersion => Version;

        public string ComponentKey => "COMPONENT_KEY";

        public string ComponentToken => "COMPONENT_TOKEN";

        public bool MqConnection => true;
    }
}
