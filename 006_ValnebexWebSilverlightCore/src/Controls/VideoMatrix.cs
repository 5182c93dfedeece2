using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Valnebex.Web.Silverlight.Core.Actions.Utilities;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel.Playback;
using Valnebex.Web.Silverlight.Core.Services.Settings;
using Valnebex.Web.Silverlight.Core.Streams;

namespace Valnebex.Web.Silverlight.Core.Controls
{
    /// <summary>
    /// The grid of video tiles (VideoMatrixItem). Size is the number of tiles shown (1, 4, 6, 9
    /// or 16); each tile holds one device, whose stream the matrix activates through
    /// StreamsManager when the device is added and deactivates when it is removed. Tiles that
    /// are not shown keep their device with the stream suspended. One tile is the current one:
    /// its device is SelectedItem. The media elements of a tile's template play its stream's
    /// sources, and a live camera gets its masking from the server when it is started.
    /// </summary>
    public class VideoMatrix : Grid
    {
        public const int MAX_TILES = 16;

        public static readonly DependencyProperty SizeProperty = DependencyProperty.Register(
            "Size",
            typeof(int),
            typeof(VideoMatrix),
            new PropertyMetadata(1, new PropertyChangedCallback(OnSizePropertyChanged)));

        private readonly VideoMatrixItem[] _tiles = new VideoMatrixItem[MAX_TILES];
        private int _nCurrentRectangle = 0;
        private int _nPreviousSize = 1;

        static VideoMatrix()
        {
            SettingsService.RequestMaskingCompleted += OnRequestMaskingCompleted;
        }

        public VideoMatrix()
        {
            for (int i = 0; i < MAX_TILES; i++)
            {
                VideoMatrixItem tile = new VideoMatrixItem();
                int nTile = i;
                tile.MouseLeftButtonDown += delegate(object sender, MouseButtonEventArgs e) { SetCurrentRectangle(nTile); };
                tile.LayoutUpdated += delegate(object sender, EventArgs e) { SetMediaSources(tile); };
                _tiles[i] = tile;
                Children.Add(tile);
            }
            _tiles[0].IsSelected = true;
            ArrangeTiles();
        }

        #region Public properties

        /// <summary>
        /// Number of tiles shown: 1, 4, 6, 9 or 16; in single mode (1) the current tile fills
        /// the matrix.
        /// </summary>
        public int Size
        {
            get { return (int)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        /// <summary>
        /// The size before the last change, which leaving single mode goes back to.
        /// </summary>
        public int PreviousSize
        {
            get { return _nPreviousSize; }
        }

        /// <summary>
        /// The device of the current tile, or null when that tile is empty.
        /// </summary>
        public object SelectedItem
        {
            get { return _tiles[_nCurrentRectangle].Content; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Shows the item in the current tile when that is empty, else in the first empty tile
        /// shown, else in the current tile in place of its device.
        /// </summary>
        public void AddItem(object item)
        {
            if (item == null || FindTileOf(item) >= 0)
                return;

            int nRect = _tiles[_nCurrentRectangle].Content == null ? _nCurrentRectangle : -1;
            for (int i = 0; nRect < 0 && i < Size; i++)
            {
                if (_tiles[i].Content == null)
                    nRect = i;
            }
            AddItem(item, nRect < 0 ? _nCurrentRectangle : nRect);
        }

        /// <summary>
        /// Shows the item in the given tile (0-based), in place of the device there.
        /// </summary>
        public void AddItem(object item, int nRect)
        {
            if (item == null || nRect < 0 || nRect >= MAX_TILES)
                return;
            if (FindTileOf(item) >= 0)
                RemoveItem(item);

            VideoMatrixItem tile = _tiles[nRect];
            if (tile.Content != null)
                RemoveItem(tile.Content);

            tile.DataContext = item;
            tile.Content = item;
            tile.IsSuspended = !IsTileShown(nRect);
            if (!tile.IsSuspended)
                ActivateStream(item);
            SetCurrentRectangle(nRect);
        }

        /// <summary>
        /// Empties the tile of the item (matched as FindMatchingItem does) and stops its stream.
        /// </summary>
        public void RemoveItem(object item)
        {
            int nRect = FindTile(item);
            if (nRect < 0)
                return;

            VideoMatrixItem tile = _tiles[nRect];
            object device = tile.Content;
            tile.Content = null;
            tile.DataContext = null;
            if (!tile.IsSuspended)
                StreamsManager.Instance.DeactivateStream(device);
            tile.IsSuspended = false;
        }

        public void RemoveAllItems()
        {
            foreach (VideoMatrixItem tile in _tiles)
            {
                if (tile.Content != null)
                    RemoveItem(tile.Content);
            }
        }

        public bool IsItemActive(object item)
        {
            return FindTile(item) >= 0;
        }

        /// <summary>
        /// The item in the matrix that stands for the given one: the same object, or a device of
        /// the same kind (live or playback) with the same Uri, or, when the given one has no Uri,
        /// with the same SiteName and Name.
        /// </summary>
        public object FindMatchingItem(object stub)
        {
            int nRect = FindTile(stub);
            return nRect < 0 ? null : _tiles[nRect].Content;
        }

        /// <summary>
        /// Makes the given tile (0-based) the current one.
        /// </summary>
        public void SetCurrentRectangle(int nRect)
        {
            if (nRect < 0 || nRect >= MAX_TILES)
                return;

            _tiles[_nCurrentRectangle].IsSelected = false;
            _nCurrentRectangle = nRect;
            _tiles[_nCurrentRectangle].IsSelected = true;
            if (Size == 1)
                UpdateShownTiles();
        }

        #endregion

        #region Private methods

        private static void OnSizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VideoMatrix matrix = (VideoMatrix)d;
            matrix._nPreviousSize = (int)e.OldValue;
            matrix.UpdateShownTiles();
        }

        /// <summary>
        /// Suspends the streams of tiles that are no longer shown and resumes those shown again.
        /// </summary>
        private void UpdateShownTiles()
        {
            for (int i = 0; i < MAX_TILES; i++)
            {
                VideoMatrixItem tile = _tiles[i];
                bool bShown = IsTileShown(i);
                if (tile.Content != null && tile.IsSuspended == bShown)
                {
                    if (bShown)
                        ActivateStream(tile.Content);
                    else
                        StreamsManager.Instance.DeactivateStream(tile.Content);
                }
                tile.IsSuspended = !bShown;
            }
            ArrangeTiles();
        }

        private bool IsTileShown(int nRect)
        {
            if (Size <= 1)
                return nRect == _nCurrentRectangle;
            return nRect < Size;
        }

        /// <summary>
        /// Rows and columns for the size: 1x1, 2x2, 2x3, 3x3 or 4x4; tiles not shown are
        /// collapsed.
        /// </summary>
        private void ArrangeTiles()
        {
            int nSize = Math.Max(1, Math.Min(Size, MAX_TILES));
            int nColumns = (int)Math.Ceiling(Math.Sqrt(nSize));
            int nRows = (int)Math.Ceiling(nSize / (double)nColumns);

            RowDefinitions.Clear();
            for (int i = 0; i < nRows; i++)
                RowDefinitions.Add(new RowDefinition());
            ColumnDefinitions.Clear();
            for (int i = 0; i < nColumns; i++)
                ColumnDefinitions.Add(new ColumnDefinition());

            int nPosition = 0;
            for (int i = 0; i < MAX_TILES; i++)
            {
                VideoMatrixItem tile = _tiles[i];
                if (IsTileShown(i))
                {
                    Grid.SetRow(tile, nPosition / nColumns);
                    Grid.SetColumn(tile, nPosition % nColumns);
                    tile.Visibility = Visibility.Visible;
                    nPosition++;
                }
                else
                {
                    tile.Visibility = Visibility.Collapsed;
                }
            }
        }

        private static void ActivateStream(object item)
        {
            if (item is LiveCamera)
            {
                StreamsManager.Instance.ActivateLiveVideo((LiveCamera)item, 0, DomainModel.Video.VideoSettings.Intance.ForceFlags);
                SettingsService.RequestCameraMaskingSettings(((LiveCamera)item).Uri, item);
            }
            else if (item is LiveMicrophone)
                StreamsManager.Instance.ActivateLiveAudio((LiveMicrophone)item);
            else if (item is PlaybackCamera)
                StreamsManager.Instance.ActivatePlaybackCamera((PlaybackCamera)item);
            else if (item is PlaybackGroup)
                StreamsManager.Instance.ActivatePlaybackGroup((PlaybackGroup)item);
        }

        /// <summary>
        /// Once the tile's template has built its media elements and its device's stream exists:
        /// _mediaElement plays the video source (a microphone's audio source), _audioElement a
        /// group's audio source. Each element is given a source once (kept in its Tag).
        /// </summary>
        private static void SetMediaSources(VideoMatrixItem tile)
        {
            object device = tile.Content;
            if (device == null || tile.IsSuspended)
                return;
            SetMediaSource(VisualHelpers.FindElementByName(tile, "_mediaElement") as MediaElement,
                device is LiveMicrophone ? StreamsManager.Instance.GetAudioStreamSource(device) : StreamsManager.Instance.GetVideoStreamSource(device));
            if (device is PlaybackGroup)
                SetMediaSource(VisualHelpers.FindElementByName(tile, "_audioElement") as MediaElement, StreamsManager.Instance.GetAudioStreamSource(device));
        }

        private static void SetMediaSource(MediaElement element, MediaStreamSource source)
        {
            if (element == null || source == null || element.Tag == source)
                return;
            element.Tag = source;
            element.SetSource(source);
        }

        /// <summary>
        /// A live camera takes the masking the server has for it; one without keeps none.
        /// </summary>
        private static void OnRequestMaskingCompleted(object sender, RequestCameraMaskingAsyncEventArgs e)
        {
            LiveCamera camera = e.Device as LiveCamera;
            if (camera != null && e.Masking != null)
                camera.Masking = e.Masking;
        }

        /// <summary>
        /// The tile that holds this very object, or -1.
        /// </summary>
        private int FindTileOf(object item)
        {
            for (int i = 0; i < MAX_TILES; i++)
            {
                if (ReferenceEquals(_tiles[i].Content, item))
                    return i;
            }
            return -1;
        }

        private int FindTile(object stub)
        {
            if (stub == null)
                return -1;
            int nRect = FindTileOf(stub);
            if (nRect >= 0)
                return nRect;
            for (int i = 0; i < MAX_TILES; i++)
            {
                if (_tiles[i].Content != null && IsMatching(_tiles[i].Content, stub))
                    return i;
            }
            return -1;
        }

        private static bool IsMatching(object item, object stub)
        {
            string sUri, sSiteName, sName, sStubUri, sStubSiteName, sStubName;
            if (!GetIdentity(item, out sUri, out sSiteName, out sName) || !GetIdentity(stub, out sStubUri, out sStubSiteName, out sStubName))
                return false;
            if ((item is LiveDevice) != (stub is LiveDevice))
                return false;

            if (!string.IsNullOrEmpty(sStubUri))
                return sStubUri == sUri;
            return !string.IsNullOrEmpty(sStubName) && sStubSiteName == sSiteName && sStubName == sName;
        }

        private static bool GetIdentity(object device, out string sUri, out string sSiteName, out string sName)
        {
            if (device is PlaybackGroup)
                device = ((PlaybackGroup)device).Camera;

            LiveDevice liveDevice = device as LiveDevice;
            PlaybackDevice playbackDevice = device as PlaybackDevice;
            if (liveDevice != null)
            {
                // The name without the site prefix that DisplayFullName may add.
                bool bFullName = liveDevice.DisplayFullName;
                liveDevice.DisplayFullName = false;
                sName = liveDevice.Name;
                liveDevice.DisplayFullName = bFullName;
                sUri = liveDevice.Uri;
                sSiteName = liveDevice.SiteName;
                return true;
            }
            if (playbackDevice != null)
            {
                sUri = playbackDevice.Uri;
                sSiteName = playbackDevice.SiteName;
                sName = playbackDevice.Name;
                return true;
            }
            sUri = sSiteName = sName = null;
            return false;
        }

        #endregion
    }
}
