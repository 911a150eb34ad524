using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevelopTest {
    /// <summary>
    /// Most-recently-used strings kept under "&lt;mruRegistryPath&gt;\mruList" as Item0, Item1, …,
    /// with the newest at Item0.
    /// </summary>
    class mruList {
        // constructor: 
        // - default Capacity: 10
        public mruList(string mruRegistryPath, int Capacity) {
            this.mruRegistryPath = mruRegistryPath;
            m_Capacity = Capacity;

            LoadList();
        }

        public mruList(string mruRegistryPath) : this(mruRegistryPath, 10) {
        }

        public string mruRegistryPath;
        public int m_Capacity;
        
        public List<string> list = new List<string>();

        private void LoadList() {
            list.Clear();

            if (cSimpleRegistry.SubKeyExist(mruRegistryPath + "\\mruList") == true) {
                // Reads only Item0 to Item{m_Capacity-1}. Missing slots are skipped, so gaps close
                // up, and anything beyond capacity is not loaded.
                for (int i=0; i < m_Capacity; i++ ) {
                    string item;
                    cSimpleRegistry.TryRead(mruRegistryPath + "\\mruList", 
                        String.Format("Item{0}", i),
                        out item,
                        "<empty>");
    
                    // "<empty>" marks a missing value, so a stored entry whose text is exactly
                    // "<empty>" is dropped too.
                    if (item != "<empty>") {
                        list.Add(item);
                    }
                }
            }
        }

        private void SaveList() {
            // remove all previous entries in registry
            cSimpleRegistry.DeleteSubKey(mruRegistryPath, "mruList");

            // write all items (that were loaded from registry into the list)
            // note: items that exceed m_Capacity are stripped from the list!
            for (int i = 0; i < list.Count; i++ ) {
                // The subkey was deleted first, so names from a longer earlier list do not remain.
                cSimpleRegistry.WriteValue(mruRegistryPath + "\\mruList",
                    String.Format("Item{0}", i),
                    list[i]);
            }
        }

        /// <summary>
        /// Moves an existing value to the front instead of duplicating it, then saves the whole
        /// list right away.
        /// </summary>
        public void Update(string value) {
            // remove if contained
            if (list.Contains(value)) {
                list.Remove(value);
            }

            // insert at beginning, and drop what exceeds m_Capacity
            list.Insert(0, value);
            if (list.Count > m_Capacity)
                list.RemoveRange(m_Capacity, list.Count - m_Capacity);

            // save to registry
            SaveList();
        }

        public void Update(string value, ComboBox cBox) {
            Update(value, cBox, null);
        }

        /// <summary>
        /// FirstLine, if given, takes combo index 0, so the updated value sits at index 1 and is
        /// selected. Without FirstLine the selection is left unchanged.
        /// </summary>
        public void Update(string value, ComboBox cBox, string FirstLine) {
            Update(value);

            cBox.Items.Clear();

            if (FirstLine != null) {
                cBox.Items.Add(FirstLine);
            }

            cBox.Items.AddRange(list.ToArray());

            if ((FirstLine != null) && (cBox.Items.Count >= 2)) {
                cBox.SelectedIndex = 1;
            }
        }

        public string this[int index] {
            get {
                return list[index];
            }
        }

        public int Count {
            get {
                return list.Count;
            }
        }

        public int Capacity {
            get {
                return m_Capacity;
            }
        }
    }
}
