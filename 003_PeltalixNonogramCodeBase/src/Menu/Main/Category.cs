/*
 * Menu tile for a size category: Initialize sets its preview texture and name and makes the button
 * run the given callback, which may be null.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.Menu.Main
{
    public class Category : MonoBehaviour
    {
        [SerializeField] 
        private RawImage _preview;
        [SerializeField] 
        private TMP_Text _name;
        [SerializeField] 
        private Button _button;

        public void Initialize(Texture2D preview, string nameCategory, Action onClick)
        {
            _preview.texture = preview;
            _name.text = nameCategory;
            _button.onClick.AddListener(() => onClick?.Invoke());
        }

        public void OnDrag(PointerEventData eventData)
        {
        }
    }
}
