/*
 * Gives every manager lazy access to the other scene managers. Each property looks its manager up
 * with FindObjectOfType on first use and caches it in a private field. The lookup runs again
 * whenever the cached value compares equal to null, which in Unity includes a destroyed object. If
 * no such manager exists, every call searches the scene again and returns null.
 */
using UnityEngine;

public class ManagerBase : MonoBehaviour
{
    GameManager _gameManager;
    public GameManager gameManager
    {
        get
        {
            if (_gameManager == null)
            {
                _gameManager = FindObjectOfType<GameManager>();
            }

            return _gameManager;
        }
    }

    PlayerManager _playerManager;
    public PlayerManager playerManager
    {
        get
        {
            if (_playerManager == null)
            {
                _playerManager = FindObjectOfType<PlayerManager>();
            }

            return _playerManager;
        }
    }
    SoundManager _soundManager;
    public SoundManager soundManager
    {
        get
        {
            if (_soundManager == null)
            {
                _soundManager = FindObjectOfType<SoundManager>();
            }

            return _soundManager;
        }
    }
    ScoreManager _scoreManager;
    public ScoreManager scoreManager
    {
        get
        {
            if (_scoreManager == null)
            {
                _scoreManager = FindObjectOfType<ScoreManager>();
            }

            return _scoreManager;
        }
    }
    CameraManager _cameraManager;
    public CameraManager cameraManager
    {
        get
        {
            if (_cameraManager == null)
            {
                _cameraManager = FindObjectOfType<CameraManager>();
            }

            return _cameraManager;
        }
    }
    TimerManager _timerManager;
    public TimerManager timerManager
    {
        get
        {
            if (_timerManager == null)
            {
                _timerManager = FindObjectOfType<TimerManager>();
            }

            return _timerManager;
        }
    }
}
