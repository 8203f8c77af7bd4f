/*
 * Checks the config file written when the plugin loads. Each test starts from a fresh game folder,
 * fixes the game and system languages, loads through Host.Load and reads the section headers
 * straight from the file on disk. The language settings are global, so tests that switch them set
 * English back after loading.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace RollOfTheScout.Tests
{
    public class ConfigFileTests
    {
        /// <summary>
        /// Section names are the lines starting with '[', with the brackets trimmed; key lines are
        /// ignored.
        /// </summary>
        private static string[] Sections(string path) =>
            File.ReadAllLines(path).Where(l => l.StartsWith("[")).Select(l => l.Trim('[', ']')).ToArray();

        [Fact]
        public void LoadWritesEveryRoleSectionInClassOrderInEnglish()
        {
            Host.NewGameFolder();
            LocalizedText.CURRENT_LANGUAGE = LocalizedText.Language.English;
            Application.systemLanguage = SystemLanguage.English;
            var plugin = Host.Load();

            // The expected order is General, then every ClassType name in declaration order except
            // the first enum member, which gets no section.
            var expected = new[] { "General" }.Concat(Enum.GetNames(typeof(ClassType)).Skip(1)).ToArray();
            Assert.Equal(expected, Sections(plugin.Config.ConfigFilePath));
            Assert.Contains("modEnabled = true", File.ReadAllLines(plugin.Config.ConfigFilePath));
        }

        [Fact]
        public void ChineseGameLanguageWritesChineseSections()
        {
            Host.NewGameFolder();
            LocalizedText.CURRENT_LANGUAGE = LocalizedText.Language.SimplifiedChinese;
            Application.systemLanguage = SystemLanguage.English;
            var plugin = Host.Load();
            LocalizedText.CURRENT_LANGUAGE = LocalizedText.Language.English;

            string[] sections = Sections(plugin.Config.ConfigFilePath);
            Assert.Equal(31, sections.Length);
            // The first three sections are the localized General section and the first two roles.
            Assert.Equal(new[] { "通用", "先驱", "领袖" }, sections.Take(3));
        }

        [Fact]
        public void EnglishGameOnChineseSystemWritesChinese()
        {
            Host.NewGameFolder();
            LocalizedText.CURRENT_LANGUAGE = LocalizedText.Language.English;
            // A Chinese system language alone gives Chinese sections, even though the game
            // language is English.
            Application.systemLanguage = SystemLanguage.ChineseSimplified;
            var plugin = Host.Load();
            Application.systemLanguage = SystemLanguage.English;

            Assert.Equal("通用", Sections(plugin.Config.ConfigFilePath)[0]);
        }

        [Fact]
        public void EditedValueIsReadOnNextLoad()
        {
            Host.NewGameFolder();
            LocalizedText.CURRENT_LANGUAGE = LocalizedText.Language.English;
            Application.systemLanguage = SystemLanguage.English;
            string path = Host.Load().Config.ConfigFilePath;
            // The edit depends on the default being written as exactly 'statusPollIntervalSeconds
            // = 0.5'; if the text differs, Replace changes nothing and the assertion fails.
            File.WriteAllText(path, File.ReadAllText(path).Replace("statusPollIntervalSeconds = 0.5", "statusPollIntervalSeconds = 0.75"));

            // Loading again re-reads the edited file, and the 0.75 must then show up in
            // ModConfig.General.PollInterval.
            Host.Load();

            Assert.Equal(0.75f, ModConfig.General.PollInterval.Value);
        }
    }
}
