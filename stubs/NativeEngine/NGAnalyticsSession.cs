// Stands in for the analytics sender (LFWrapper.NGAnalyticsSession): the events of the session are
// kept in memory and nothing is sent; the user's answer to the opt-in question is kept between runs
// in a file of the local application data, on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using Alsarel.UI.Models;

namespace LFWrapper
{
    public class NGAnalyticsSession
    {
        public enum EventType
        {
            PicturesOpened,
            OpenAlbum,
            Import,
            NGLFANALYTICS_EVENT_PICTURE_REMOVED,
            PictureOpenedIn3D,
            PictureOpenedInAnaglyph,
            SingleLeftAnaglyphView,
            SingleLeftStereoView,
            AnimationsEdited,
            ADJUST_FROM_LIBRARY,
            TILT_FROM_IMPORT,
            APERTURE_FROM_IMPORT,
            Post_Controls_PostClicked,
            SHARED,
            SHARE_POST,
            ShareLF,
            UserInteraction
        }

        public enum PreferenceSetting
        {
            AnalyticsPolicyUnspecd,
            AnalyticsPolicyOptIn,
            AnalyticsPolicyOutOut
        }

        static readonly NGAnalyticsSession s_instance = new NGAnalyticsSession();
        readonly List<string> m_events = new List<string>();

        public static NGAnalyticsSession GetInstance()
        {
            return s_instance;
        }

        public static string GenerateClientId()
        {
            return Guid.NewGuid().ToString();
        }

        static string PolicyFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Alsarel", "AnalyticsPolicy"); }
        }

        public PreferenceSetting ClientPolicy
        {
            get { return File.Exists(PolicyFile) ? (PreferenceSetting)Enum.Parse(typeof(PreferenceSetting), File.ReadAllText(PolicyFile)) : PreferenceSetting.AnalyticsPolicyUnspecd; }
            set
            {
                Directory.CreateDirectory(Path.GetDirectoryName(PolicyFile));
                File.WriteAllText(PolicyFile, value.ToString());
            }
        }

        public void AddEvent(EventType type, bool success, long count = 1)
        {
            Add(type.ToString(), success, count, null);
        }

        public void AddLibraryOpenEvent(bool success, ILibraryManager libraryManager, ILibrary library)
        {
            Add("LibraryOpen", success, libraryManager == null ? 0 : libraryManager.LibraryCount, library == null ? null : library.Path);
        }

        public void AddFilterAppliedEvent(bool success, string filterName, int pictureCount)
        {
            Add("FilterApplied", success, pictureCount, filterName);
        }

        public void AddAnimationsPlayedEvent(bool success, int count, bool slideshow)
        {
            Add(slideshow ? "SlideshowPlayed" : "AnimationPlayed", success, count, null);
        }

        public void AddCameraImportEvent(bool success, IUsbCamera camera, int pictureCount, bool fromCamera)
        {
            Add("CameraImport", success, pictureCount, camera == null ? null : camera.SerialNumber);
        }

        void Add(string name, bool success, long count, string detail)
        {
            lock (m_events)
            {
                m_events.Add(string.Format("{0} {1} {2} {3}", name, success, count, detail));
            }
        }
    }
}
