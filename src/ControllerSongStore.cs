/*
 * Holds a lazily created singleton that survives scene loads and remembers which song was chosen
 * and whether the store should be shown. The getter adds a new GameObject with this component when
 * none exists, and Awake keeps it across scenes and registers it as the instance.
 */
using UnityEngine;

public class ControllerSongStore : MonoBehaviour 
{

    private bool _showStore;
    private SongListParameters _curSong;
    private static ControllerSongStore _instance;

    public static ControllerSongStore instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("ControllerSongStore").AddComponent<ControllerSongStore>();
            }
            return _instance;
        }
    }


    public bool showStore
    {
        get { return _showStore; }
        set { _showStore = value; }
    }

    public SongListParameters curSong
    {
        get { return _curSong; }
        set { _curSong = value; }
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
        _instance = this;
    }

    public void SaveDataSelectSong(SongListParameters song)
    {
        _showStore = true;
        _curSong = song;
    }

}
