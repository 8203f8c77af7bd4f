/*
 * Drives the class-list panel and the toasts through simulated key input and frames. What is shown
 * is read from the TextMeshPro children of the overlay object, or from GUI.Drawn when OnGUI draws
 * instead. Each test creates a font asset with Chinese characters so the overlay path is
 * available; Dispose destroys it, and one test destroys it early to force the OnGUI path. The
 * network tests switch the local player in PhotonTestRoom and deliver queued events to see what a
 * client shows.
 */
using System;
using System.Linq;
using Photon.Pun;
using TMPro;
using UnityEngine;
using Xunit;

namespace RollOfTheScout.Tests
{
    /// <summary>The class-list panel, toasts, their sync to other players, and the overhead-name prefix.</summary>
    public class DisplayTests : IDisposable
    {
        // A loaded font holding Chinese makes the native overlay ready; destroyed after each test.
        private readonly TMP_FontAsset _font = new TMP_FontAsset { name = "Daruma", characters = "职业" };

        /// <summary>
        /// Destroying the font after every test stops a later test from finding it still loaded.
        /// </summary>
        public void Dispose() => UnityEngine.Object.Destroy(_font);

        /// <summary>The text an overlay block (ClassPanel or Toast) shows, null while it is hidden.</summary>
        private static string Shown(string block)
        {
            // Looks up the overlay by its fixed name and then the child block; a hidden block is
            // inactive, so null is returned instead of stale text.
            GameObject b = GameObject.Find("RollOfTheScout.NativeOverlay").transform.Find(block).gameObject;
            return b.activeSelf ? b.GetComponentInChildren<TextMeshProUGUI>().text : null;
        }

        private static string Panel() => Shown("ClassPanel");
        private static string Toast() => Shown("Toast");

        /// <summary>
        /// Holds the key down for one frame and then up for one frame, so press-based modes see
        /// exactly one press and one release.
        /// </summary>
        private static void Press(KeyCode key) { Input.SetKey(key, true); Loop.Step(); Input.SetKey(key, false); Loop.Step(); }

        /// <summary>
        /// The expected panel text is a coloured bold header naming the key, followed by one line
        /// per player in player order.
        /// </summary>
        private const string TabPanel = "<color=#FFE666><b>[职业分配] 按 Tab 显示</b></color>\nP1：先驱\nP2：医生";

        [Fact]
        public void HoldModeShowsEveryPlayersClassWhileTheKeyIsHeld()
        {
            Host.StartRun(ClassType.Explorer, ClassType.Doctor);
            Loop.Step();
            // In the default hold mode the panel stays hidden until the key is down.
            Assert.Null(Panel());

            Input.SetKey(KeyCode.Tab, true);
            // Holding for a second fills the panel; releasing and stepping once hides it again.
            Loop.Run(1f);
            Assert.Equal(TabPanel, Panel());

            Input.SetKey(KeyCode.Tab, false);
            Loop.Step();
            Assert.Null(Panel());
        }

        [Fact]
        public void WithoutAChineseFontThePanelAndToastsAreDrawnWithOnGUI()
        {
            UnityEngine.Object.Destroy(_font);
            Host.StartRun(ClassType.Explorer, ClassType.Doctor);
            Input.SetKey(KeyCode.Tab, true);
            Loop.Step();
            // The two toast lines are drawn first, then the header and the per-player lines;
            // entries without text are filtered out.
            Assert.Equal(new[] { "P1 的职业：先驱", "P2 的职业：医生", "[职业分配] 按 Tab 显示", "P1：先驱", "P2：医生" },
                GUI.Drawn.Where(d => d.text != null).Select(d => d.text));
        }

        [Fact]
        public void ToggleModeFlipsThePanelOnEachPressOfTheConfiguredKey()
        {
            Host.StartRun(new[] { ClassType.Explorer, ClassType.Doctor }, () =>
            {
                ModConfig.General.ClassListMode.Value = "ToggleOnPress";
                ModConfig.General.ClassListKey.Value = "F1";
            });
            // Once the key is F1, pressing Tab no longer opens the panel.
            Press(KeyCode.Tab);
            Assert.Null(Panel());

            Press(KeyCode.F1);
            Loop.Run(3f);
            // The header names the configured key, hence Tab is replaced with F1; the panel stays
            // open through 3 s with no new press.
            Assert.Equal(TabPanel.Replace("Tab", "F1"), Panel());

            Press(KeyCode.F1);
            Assert.Null(Panel());
        }

        [Fact]
        public void PressModeShowsThePanelForFiveSecondsAfterAPress()
        {
            Host.StartRun(new[] { ClassType.Explorer, ClassType.Doctor }, () => ModConfig.General.ClassListMode.Value = "PressToShow");
            Press(KeyCode.Tab);
            // At 4.8 s after the press the panel still shows, and at 5.0 s it is gone.
            Loop.Run(4.8f);
            Assert.Equal(TabPanel, Panel());

            Loop.Run(0.2f);
            Assert.Null(Panel());
        }

        [Fact]
        public void ToastsShowForEightSecondsAndAtMostFiveAreKept()
        {
            Host.StartRun(Enumerable.Repeat(ClassType.Explorer, 6).ToArray());
            Loop.Step();
            // Six players give more toasts than are kept: the text shown is P2 to P6 joined by
            // newlines, since Range(2, 5) counts 2 through 6.
            Assert.Equal(string.Join("\n", Enumerable.Range(2, 5).Select(i => $"P{i} 的职业：先驱")), Toast());

            // At 7.9 s the toasts still show, and at 8.0 s they are gone.
            Loop.Run(7.9f);
            Assert.NotNull(Toast());
            Loop.Run(0.1f);
            Assert.Null(Toast());
        }

        [Fact]
        public void ClientShowsTheHostsPanelAndToastsFromItsEvents()
        {
            Host.StartRun(ClassType.Explorer, ClassType.Doctor);
            Input.SetKey(KeyCode.Tab, true);
            Loop.Step();
            // The host's toast text is saved so the client's toast can be compared with it.
            string toast = Toast();

            // Player 2's view: until the host's events arrive it has no snapshot and no toasts.
            PhotonTestRoom.SetLocalPlayer(2);
            // Eight seconds lets any local toast expire, so whatever appears later can only come
            // from delivered events.
            Loop.Run(8f);
            Assert.Null(Panel());
            Assert.Null(Toast());

            // Deliver returns how many events were handed to player 2, and at least one must
            // arrive.
            Assert.True(PhotonTestRoom.Deliver(2) > 0);
            Loop.Step();
            Assert.Equal(TabPanel, Panel());
            Assert.Equal(toast, Toast());
        }

        [Fact]
        public void ClientIgnoresTheEventsWhenTheSenderIsNotTheMasterClient()
        {
            Host.StartRun(ClassType.Explorer, ClassType.Doctor, ClassType.None);
            Input.SetKey(KeyCode.Tab, true);
            PhotonTestRoom.SetLocalPlayer(2);
            // With player 3 as master client, the host's events come from a sender that is not the
            // master and are dropped, so nothing shows.
            PhotonTestRoom.SetMasterClient(3);
            Loop.Run(8f);

            Assert.True(PhotonTestRoom.Deliver(2) > 0);
            Loop.Step();
            Assert.Null(Panel());
            Assert.Null(Toast());
        }

        [Fact]
        public void WithDisplaySyncOffTheHostSendsNothing()
        {
            Host.StartRun(new[] { ClassType.Explorer, ClassType.Doctor }, () => ModConfig.General.DisplaySync.Value = false);
            Loop.Run(3f);
            Assert.NotNull(Toast());
            // Toasts still show locally, but nothing is queued in the outbox.
            Assert.Empty(PhotonTestRoom.Outbox);
        }

        [Fact]
        public void OverheadNameGetsTheColouredClassPrefixOnceAndPlainWhenOff()
        {
            var c = Host.StartRun(new[] { ClassType.Explorer, ClassType.Doctor }, () => ModConfig.General.NamePrefix.Value = false);
            // The prefix colour follows the player colour, so pure red appears as #FF0000.
            c[1].refs.customization.PlayerColor = new Color(1f, 0f, 0f);
            var names = new GameObject("PlayerNames").AddComponent<UIPlayerNames>();
            Loop.Step();
            // Reads the label of the one name entry whose interactable belongs to c[1]; Single
            // fails unless exactly one matches.
            string Label() => names.playerNameText.Single(pn => pn.characterInteractable.character == c[1]).text.text;
            Assert.Equal("P2", Label());

            ModConfig.General.NamePrefix.Value = true;
            Loop.Step();
            Assert.Equal("<color=#FF0000>【医生】</color>P2", Label());
            // A second step must not add the prefix a second time.
            Loop.Step();
            Assert.Equal("<color=#FF0000>【医生】</color>P2", Label());
        }
    }
}
