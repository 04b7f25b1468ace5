/*
 * Leaves for the main menu without saving when its button is clicked. The scene is chosen by
 * casting SceneType.MainMenu to its build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.BottomPanel
{
    public class ExitButton : MonoBehaviour
    {
        private Button _button;

        private void Awake()
        {
            _button = GetComponent<Button>();
        }

        private void OnEnable()
        {
            // The listener is attached only while the component is enabled.
            _button.onClick.AddListener(OnExit);
        }

        private void OnDisable()
        {
            _button.onClick.RemoveListener(OnExit);
        }

        private void OnExit()
        {
            SceneManager.LoadScene((int)SceneType.MainMenu);
        }
    }
}
