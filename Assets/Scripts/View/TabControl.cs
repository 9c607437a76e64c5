using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.View
{
    /// <summary>
    /// A row of tab buttons over pages of the same index; exactly one page shows at a time.
    /// </summary>
    public class TabControl : MonoBehaviour
    {
        public List<Button> TabButtons = new List<Button>();
        public List<GameObject> TabPages = new List<GameObject>();

        private void Awake()
        {
            // Looks the button up at click time, since removed entries shift the indices.
            foreach (var tabButton in TabButtons)
            {
                var button = tabButton;
                button.onClick.AddListener(() => SelectTab(TabButtons.IndexOf(button)));
            }
        }

        /// <summary>
        /// Shows the page at index and marks its button as the selected one by disabling it.
        /// </summary>
        public void SelectTab(int index)
        {
            for (var i = 0; i < TabPages.Count; i++)
            {
                TabPages[i].SetActive(i == index);
                TabButtons[i].interactable = i != index;
            }
        }

        /// <summary>
        /// Hides and forgets the entry at index, so later entries move down one; an index past the
        /// end is ignored.
        /// </summary>
        public void RemoveEntry(int index)
        {
            if (index < 0 || index >= TabPages.Count)
                return;

            TabButtons[index].gameObject.SetActive(false);
            TabPages[index].SetActive(false);
            TabButtons.RemoveAt(index);
            TabPages.RemoveAt(index);
        }
    }
}
