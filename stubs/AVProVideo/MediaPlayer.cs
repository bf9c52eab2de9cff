// Stand-in for AVPro Video's media player (RenderHeads.Media.AVProVideo). It is not the AVPro Video library.
// Nothing is decoded or drawn: a player keeps its path, volume and subtitle settings, and plays through
// its (absent) video on the frame loop in real time. The length of the video cannot be read from a file
// here, so it is DurationMs (0 unless the host or a test sets it): a video of length 0 finishes in the
// first frame it plays. Reaching the end raises FinishedPlaying through Events, so the game moves on.
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode
    {
        None
    }

    public interface IMediaControl
    {
        void Play();
        void Pause();
        void Seek(float timeMs);
        float GetCurrentTimeMs();
        bool IsPlaying();
        bool IsFinished();
        void SetVolume(float volume);
    }

    public interface IMediaInfo
    {
        float GetDurationMs();
    }

    /// <summary>
    /// The player's event: its listeners are called with the player, what happened and the error code.
    /// (The library's event is a three-argument UnityEvent; only listeners added in code exist here.)
    /// </summary>
    public class MediaPlayerEvent
    {
        private System.Action<MediaPlayer, EventType, ErrorCode> listeners;

        public void AddListener(System.Action<MediaPlayer, EventType, ErrorCode> call) { listeners += call; }

        public void Invoke(MediaPlayer mp, EventType et, ErrorCode errorCode)
        {
            if (listeners != null) listeners(mp, et, errorCode);
        }

        public enum EventType
        {
            Started,
            FinishedPlaying,
            Closing
        }
    }

    public class MediaPlayer : MonoBehaviour, IMediaControl, IMediaInfo
    {
        public enum FileLocation
        {
            RelativeToStreamingAssetsFolder = 1
        }

        public FileLocation m_VideoLocation;
        public string m_VideoPath;
        public bool m_AutoStart = true;
        public bool m_Loop;

        /// <summary>Length of the video in milliseconds (stand-in: there is no file to read it from).</summary>
        public float DurationMs;

        private MediaPlayerEvent m_events = new MediaPlayerEvent();

        private bool _isPlaying;
        private bool _isFinished;
        private float _timeMs;
        private float _volume = 1f;
        private bool _subtitlesEnabled;
        private string _subtitlePath;

        public IMediaControl Control
        {
            get { return this; }
        }

        public IMediaInfo Info
        {
            get { return this; }
        }

        public MediaPlayerEvent Events
        {
            get { return m_events; }
        }

        public bool SubtitlesEnabled
        {
            get { return _subtitlesEnabled; }
        }

        public string SubtitlePath
        {
            get { return _subtitlePath; }
        }

        void Start()
        {
            if (m_AutoStart)
            {
                Play();
            }
        }

        void Update()
        {
            if (!_isPlaying)
            {
                return;
            }
            _timeMs += Time.unscaledDeltaTime * 1000f;
            if (_timeMs < DurationMs)
            {
                return;
            }
            if (m_Loop)
            {
                _timeMs = DurationMs > 0f ? _timeMs % DurationMs : 0f;
                return;
            }
            _timeMs = DurationMs;
            _isPlaying = false;
            _isFinished = true;
            m_events.Invoke(this, MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None);
        }

        public void Play()
        {
            if (_isFinished)
            {
                _isFinished = false;
                _timeMs = 0f;
            }
            if (!_isPlaying)
            {
                _isPlaying = true;
                m_events.Invoke(this, MediaPlayerEvent.EventType.Started, ErrorCode.None);
            }
        }

        public void Pause()
        {
            _isPlaying = false;
        }

        public void Stop()
        {
            _isPlaying = false;
        }

        /// <summary>Back to the start; pause leaves it paused there, otherwise it plays on.</summary>
        public void Rewind(bool pause = false)
        {
            _timeMs = 0f;
            _isFinished = false;
            if (pause)
            {
                _isPlaying = false;
            }
        }

        public void CloseVideo()
        {
            m_events.Invoke(this, MediaPlayerEvent.EventType.Closing, ErrorCode.None);
            _isPlaying = false;
            _isFinished = false;
            _timeMs = 0f;
        }

        public bool EnableSubtitles(FileLocation fileLocation, string filePath)
        {
            _subtitlesEnabled = true;
            _subtitlePath = filePath;
            return true;
        }

        void IMediaControl.Seek(float timeMs)
        {
            _timeMs = Mathf.Clamp(timeMs, 0f, DurationMs);
        }

        float IMediaControl.GetCurrentTimeMs()
        {
            return _timeMs;
        }

        bool IMediaControl.IsPlaying()
        {
            return _isPlaying;
        }

        bool IMediaControl.IsFinished()
        {
            return _isFinished;
        }

        void IMediaControl.SetVolume(float volume)
        {
            _volume = volume;
        }

        float IMediaInfo.GetDurationMs()
        {
            return DurationMs;
        }
    }
}
