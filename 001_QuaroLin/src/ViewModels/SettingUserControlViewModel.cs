/*
 * Backs the settings screen. It loads the saved settings once, exposes auto-start and the web
 * proxy fields as bindable properties, and saves the whole settings object whenever any of them
 * changes. All change handlers share that one loaded object, so each save writes every field's
 * latest value. The test command, enabled while the proxy URL is non-empty, reloads the saved
 * settings and builds a proxy from them. It then asks a Shindankun communication object whether
 * the server can be reached and shows the outcome in CommunicationTestResult.
 */
using QuaroLin.Models.Settings;
using QuaroLin.Models.SeverCommunication.ToShindankun;
using QuaroLin.SeverCommunication.Common;
using Reactive.Bindings;
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace QuaroLin.ViewModels
{
    public class SettingUserControlViewModel
    {
        public ReactiveProperty<bool> IsAutoRun { get; }


        public ReactiveProperty<WebProxySettingType> WebProxyType { get; }
        public ReactiveProperty<string> ProxyURL { get; }
        public ReactiveProperty<string> ProxyPortNumber { get; }
        public ReactiveProperty<string> ProxyUserName { get; }
        public ReactiveProperty<string> ProxyPassword { get; }

        public ReactiveProperty<bool> IsCommunicationNow { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<string> CommunicationTestResult { get; } = new ReactiveProperty<string>();
        public AsyncReactiveCommand TestCommunicationCommand { get; }


        /// <summary>
        /// The parameterless form passes null, which the constructor replaces with the default
        /// creator.
        /// </summary>
        public SettingUserControlViewModel():this(communicationCreater: null){}
        public SettingUserControlViewModel(ICommunicationToShindankunCreater communicationCreater)
        {
            SettingsManager manager = new SettingsManager();
            var settings = manager.Load();

            this.IsAutoRun = new ReactiveProperty<bool>(settings.IsAutomaticStartUp);
            this.WebProxyType = new ReactiveProperty<WebProxySettingType>(settings.WebProxySettings.Type);
            this.ProxyURL = new ReactiveProperty<string>(settings.WebProxySettings.URL);
            this.ProxyPortNumber = new ReactiveProperty<string>(settings.WebProxySettings.PortNumber);
            this.ProxyUserName = new ReactiveProperty<string>(settings.WebProxySettings.UserName);
            this.ProxyPassword = new ReactiveProperty<string>(settings.WebProxySettings.Password);


            // Skip(1) drops the value a ReactiveProperty sends on subscription, so only later
            // changes trigger a save and construction does not.
            this.IsAutoRun.Skip(1).Subscribe(b =>
            {
                settings.IsAutomaticStartUp = b;
                manager.Save(settings);
            });


            // Each proxy field follows the same pattern: copy the new value into the shared
            // settings object, then save the whole object.
            this.WebProxyType.Skip(1).Subscribe(t =>
            {
                settings.WebProxySettings.Type = t;
                manager.Save(settings);
            });

            this.ProxyURL.Skip(1).Subscribe(u =>
            {
                settings.WebProxySettings.URL = u;
                manager.Save(settings);
            });
            this.ProxyPortNumber.Skip(1).Subscribe(n =>
            {
                settings.WebProxySettings.PortNumber = n;
                manager.Save(settings);
            });
            this.ProxyUserName.Skip(1).Subscribe(u =>
            {
                settings.WebProxySettings.UserName = u;
                manager.Save(settings);
            });
            this.ProxyPassword.Skip(1).Subscribe(p =>
            {
                settings.WebProxySettings.Password = p;
                manager.Save(settings);
            });

            // A null creator, as from the parameterless constructor, is replaced by a default
            // CommunicationToShindankunCreater.
            this.CommunicationCreater = communicationCreater ?? new CommunicationToShindankunCreater();

            //テキストボックスの中にもなにか入っていたときに
            this.TestCommunicationCommand = this.ProxyURL.Select(p => string.IsNullOrEmpty(p) == false).ToAsyncReactiveCommand();
            // An AsyncReactiveCommand stays disabled while its awaited handler runs, so a second
            // test cannot start before the first ends. CheckCommunication catches its own
            // exceptions, so this handler needs no catch.
            this.TestCommunicationCommand.Subscribe(async _ =>
            {
                await this.CheckCommunication();
            });
        }

        /// <summary>
        /// Reads the proxy from the saved settings, which every property change writes immediately,
        /// not from these properties. Returns true with SuccessServer when CanCommunicationAsync
        /// completes, and false with FailServer on any exception, including one raised while
        /// loading settings or building the proxy.
        /// </summary>
        private async Task<bool> CheckCommunication()
        {
            try
            {

                this.IsCommunicationNow.Value = true;
                this.CommunicationTestResult.Value = "";
                SettingsManager manager = new SettingsManager();
                var settings = manager.Load();

                var proxy = Proxy.GetWebProxy(settings.WebProxySettings.URL, settings.WebProxySettings.PortNumber, settings.WebProxySettings.UserName, settings.WebProxySettings.Password);

                await this.CommunicationCreater.Create(proxy).CanCommunicationAsync();
                this.CommunicationTestResult.Value = Properties.Resources.SuccessServer;   
                this.IsCommunicationNow.Value = false;

                return true;
            }
            catch (Exception)
            {
                this.CommunicationTestResult.Value = Properties.Resources.FailServer;
                return false;
            }
            finally
            {
                // Clears the busy flag on the failure path as well.
                this.IsCommunicationNow.Value = false;
            }
        }

        private ICommunicationToShindankunCreater CommunicationCreater { get; }
    }
}
