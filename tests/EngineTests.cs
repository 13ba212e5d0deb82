using System;
using System.Drawing;
using System.IO;
using System.Linq;
using SimpleShareWPF;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.engine;
using SimpleShareWPF.Parsing;
using SimpleShareWPF.TemplateWindowModel;
using Xunit;

namespace SimpleShare.Tests
{
    /// <summary>Issues 3-5: the settings files, the request data and the server's answers.</summary>
    public class EngineTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "EngineTests" + Guid.NewGuid().ToString("N"));

        public EngineTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void AccountIsSavedAndReadBack()
        {
            Serializer serializer = new Serializer();
            string path = Path.Combine(folder, "AccountConfig.dat");
            AccountConfig account = new AccountConfig();
            account.Documents.Add(new AccountInfoConfig("me@mail.example", "secret", "https://me.capture-app.example", "_felix_session=abc", "me.png", 42, "me@mail.example", "Me", "https://me.capture-app.example/s"));

            Assert.True(serializer.SaveAccountConfig(account, path));
            AccountInfoConfig read = serializer.ReadAccountConfig(path).Documents[0];

            Assert.Equal("_felix_session=abc", read.SessionCookie);
            Assert.Equal(42, read.ID);
            Assert.Equal("Me", read.UserName);
            Assert.Equal("https://me.capture-app.example", read.ServerURL);
        }

        [Fact]
        public void HotkeysAreSavedAndReadBackAndAnUnreadableFileIsToldFromAMissingOne()
        {
            Serializer serializer = new Serializer();
            string path = Path.Combine(folder, "SettingConfig.dat");
            SettingConfig settings = new SettingConfig();
            settings.Documents.Add(new HotkeysConfig("Ctrl+R", "Ctrl+W", "Ctrl+F"));

            Assert.True(serializer.SaveSettingConfig(settings, path));
            HotkeysConfig read = serializer.ReadDocumentsConfig(path).Documents[0];
            Assert.Equal("Ctrl+R", read.CaptureSelection);
            Assert.Equal("Ctrl+W", read.CaptureWindow);
            Assert.Equal("Ctrl+F", read.CaptureFullScreen);

            Assert.Equal(0, serializer.ReadDocumentsConfig(Path.Combine(folder, "none.dat")).Documents.Count);
            File.WriteAllText(path, "not xml");
            Assert.Null(serializer.ReadDocumentsConfig(path));

            // At start an unreadable hotkeys file gives way to fresh settings that can be saved.
            string appDataFile = new SettingConfiguration().SettingConfig_FilePAth;
            Directory.CreateDirectory(Path.GetDirectoryName(appDataFile));
            File.WriteAllText(appDataFile, "not xml");
            Assert.True(new SettingConfiguration().Add("Ctrl+R", "Ctrl+W", "Ctrl+F"));
            Assert.Equal("Ctrl+R", serializer.ReadDocumentsConfig(appDataFile).Documents[0].CaptureSelection);
            File.Delete(appDataFile);
        }

        [Fact]
        public void SettingsAreSavedAndReadBackWithoutThePlanFeatures()
        {
            Serializer serializer = new Serializer();
            string path = Path.Combine(folder, "config.dat");
            AppConfig config = new AppConfig();
            config.Editor_ForeColor = Color.FromArgb(128, 10, 20, 30);
            config.Editor_Recent_Colors.Add(Color.FromArgb(255, 1, 2, 3));
            config.FixedRegionTemplates = new[] { new WindowTemplate(800, 600) { Shortcut = "Ctrl + Alt + 5" } };
            config.General_Video_Recording_Limit = 120;
            config.isNoProxySelected = true;
            config.VideoAnnotation = true;

            Assert.True(serializer.SaveAppConfig(config, path));
            AppConfig read = serializer.ReadAppConfig(path);

            Assert.Equal(config.Editor_ForeColor.ToArgb(), read.Editor_ForeColor.ToArgb());
            Assert.Equal(Color.FromArgb(255, 1, 2, 3).ToArgb(), read.Editor_Recent_Colors.Single().ToArgb());
            Assert.Equal(config.Editor_Font.Size, read.Editor_Font.Size);
            Assert.Equal(config.Editor_Font.FontFamily.Name, read.Editor_Font.FontFamily.Name);
            WindowTemplate template = read.FixedRegionTemplates.Single();
            Assert.Equal(800d, template.Width);
            Assert.Equal("Ctrl + Alt + 5", template.Shortcut);
            Assert.Equal(120, read.General_Video_Recording_Limit);
            Assert.True(read.isNoProxySelected);
            Assert.False(read.VideoAnnotation);
        }

        [Fact]
        public void EachForgotPasswordPartIsItsOwnRequest()
        {
            // Mono can't read an enum of an assembly named "SimpleShare(WPF)" from attribute data,
            // so the parts are listed here rather than as InlineData.
            Assert.Equal(TransactionType.ETransForgotPassword, new ForgotPassword(1).transactionType);
            Assert.Equal(TransactionType.ETransForgotPassword_Part2, new ForgotPassword(2).transactionType);
            Assert.Equal(TransactionType.ETransForgotPassword_Part3, new ForgotPassword(3).transactionType);
        }

        [Fact]
        public void LoginAnswerIsRead()
        {
            LoginResponse answer = JSONReader.ConvertJSONToObject<LoginResponse>(
                "{\"ms_response\":{\"transaction_id\":\"7\",\"user\":{\"id\":\"42\",\"is_first_login\":\"Y\",\"email\":\"me@mail.example\",\"name\":\"Me\",\"photo\":\"me.png\",\"simple_share_link\":\"https://me.capture-app.example/s\"}}}");

            Assert.Equal("42", answer.ms_response.user.id);
            Assert.Equal('Y', answer.ms_response.user.is_first_login);
            Assert.Equal("https://me.capture-app.example/s", answer.ms_response.user.simple_share_link);
        }

        [Fact]
        public void LoginErrorAnswerIsReadAsAnErrorAndAPageIsNotRead()
        {
            string json = "{\"ms_errors\":{\"error\":{\"message\":\"Login failed.\",\"error_code\":\"AUTHENTICATION_ERROR\"}}}";

            Assert.Null(JSONReader.ConvertJSONToObject<LoginResponse>(json));
            ErrorResponse error = JSONReader.ConvertJSONToObject<ErrorResponse>(json);
            Assert.Equal("AUTHENTICATION_ERROR", error.ms_errors.error.error_code);
            Assert.Equal("Login failed.", error.ms_errors.error.message);
            Assert.Null(JSONReader.ConvertJSONToObject<CheckForUpdateResponse>("<html>502 Bad Gateway</html>"));
        }
    }
}
