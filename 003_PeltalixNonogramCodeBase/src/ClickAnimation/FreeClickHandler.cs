/*
 * Spawns a FreeClickAnimation at the mouse when this object's collider is clicked. Clicks are
 * skipped when any raycaster of the current EventSystem hits something under the pointer. The main
 * camera is cached in Awake and read again after every scene load.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Peltalix.Nonogram.CodeBase.ClickAnimation
{
    public class FreeClickHandler : MonoBehaviour
    {
        [SerializeField] private FreeClickAnimation _prefab;

        private Camera _camera;

        private void Awake()
        {
            _camera = Camera.main;
            SceneManager.sceneLoaded += UpdateCamera;
        }

        private void OnDestroy()
        {
            // sceneLoaded is a static event, so unsubscribing here stops it calling into this
            // destroyed handler.
            SceneManager.sceneLoaded -= UpdateCamera;
        }

        private void UpdateCamera(Scene scene, LoadSceneMode mode)
        {
            _camera = Camera.main;
        }

        private void OnMouseDown()
        {
            if (ClickOverUI())
            {
                return;
            }

            Vector3 position = _camera.ScreenToWorldPoint(Input.mousePosition);
            // Flattens the point onto z = 0. The spawn is parented to this transform but placed at
            // this world position, then played at once.
            position.z = 0;
            Instantiate(_prefab, position, Quaternion.identity, transform).Play();
        }

        private bool ClickOverUI()
        {
            var pointerEventData =
                new PointerEventData(EventSystem.current)
                {
                    position = Input.mousePosition
                };

            List<RaycastResult> results = new();
            EventSystem.current.RaycastAll(pointerEventData, results);

            return results.Count > 0;
        }
    }
}
