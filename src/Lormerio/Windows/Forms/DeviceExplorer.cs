/*
 * Shows the network devices found on this machine's adapters as a tree of root, adapter, category
 * and device nodes, and keeps that tree in step as devices are added, moved or removed.
 * FilteredRefresh clears the device nodes, searches each listed adapter on a background thread and
 * hands the results to ShowResults on the UI thread through BeginInvoke. ShowResults then builds
 * the nodes through GetAdapterNode and AddDeviceNode and raises the find-complete event. AddDevice
 * instead looks up one address synchronously on the UI thread. Removal goes through RemoveNode,
 * which also drops a category node left empty, and RemoveDeviceNode and DeleteDeviceNode raise
 * CleanupDevice before each device node goes. DeviceNodeItem and UseCategoryVersion only shape
 * nodes made afterwards, until UpdateDeviceNodeText or UpdateCategory is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Lormerio.Common;
using Lormerio.Installer.Search;
using Lormerio.Platforms;

namespace Lormerio.Windows.Forms
{
	/// <summary>
	/// In this control the second finder is always null, and the first is the first adapter
	/// searched, or null when none was.
	/// </summary>
	public delegate void FindCompleteHandler(DeviceFinder devFinder, DeviceFinder expFinder);
	/// <summary>
	/// ProcessSelected raises it with overrideBusy false.
	/// </summary>
	public delegate void SearchHandler(object sender, EventArgs e, bool overrideBusy);
	/// <summary>
	/// Raised with the device just before its node leaves the tree, by RemoveDeviceNode and
	/// DeleteDeviceNode but not by UpdateCategory.
	/// </summary>
	public delegate void CleanupDeviceHandler(Device device);

	/// <summary>What a device node shows.</summary>
	public enum DeviceItem
	{
		HardwareAddress,
		IpAddress,
		/// <summary>
		/// Falls back to the IP address when the device's name is empty.
		/// </summary>
		Name
	}

	/// <summary>
	/// The node type that marks a device; the searches and removals tell device nodes apart from
	/// root, adapter and category nodes by this type alone.
	/// </summary>
	public class DeviceTreeNode : TreeNode
	{
		private Device m_device;

		public DeviceTreeNode(Device device)
		{
			m_device = device;
		}

		public Device Device
		{
			get { return m_device; }
			set { m_device = value; }
		}
	}

	/// <summary>
	/// The device tree: root, network adapter ("Description (address)"), device category, device.
	/// </summary>
	public class DeviceExplorer : UserControl
	{
		public event FindCompleteHandler DeviceExplorerFindComplete;
		public event SearchHandler DeviceExplorerSearch;
		/// <summary>
		/// Raised with the selected TreeNode as sender, not this control.
		/// </summary>
		public event EventHandler DeviceTreeAfterSelect;
		public event CleanupDeviceHandler CleanupDevice;

		private TreeView m_tree;
		private TreeNode m_root;
		/// <summary>
		/// Adapter names handed to DeviceFinder.FindInterface; adapter nodes are named by the found
		/// interface's ToString, not by these strings.
		/// </summary>
		private ArrayList m_networkIfaceList = new ArrayList();
		private bool m_useCategoryVersion;
		private DeviceItem m_deviceNodeItem = DeviceItem.IpAddress;

		public DeviceExplorer()
		{
			m_tree = new TreeView();
			m_tree.Dock = DockStyle.Fill;
			// Keeps the selected node highlighted when the tree loses focus.
			m_tree.HideSelection = false;
			m_tree.AfterSelect += new TreeViewEventHandler(Tree_AfterSelect);
			// The root starts with empty text until RootNodeText is set, and RemoveNode never
			// removes it.
			m_root = new TreeNode("");
			m_tree.Nodes.Add(m_root);
			Controls.Add(m_tree);
		}

		#region Properties
		public TreeView DeviceTree
		{
			get { return m_tree; }
		}

		public string RootNodeText
		{
			get { return m_root.Text; }
			set { m_root.Text = value; }
		}

		/// <summary>The adapters searched, each "Description (address)".</summary>
		public ArrayList NetworkIfaceList
		{
			get { return m_networkIfaceList; }
			set { m_networkIfaceList = value; }
		}

		/// <summary>Category nodes also tell the firmware version apart.</summary>
		public bool UseCategoryVersion
		{
			get { return m_useCategoryVersion; }
			set { m_useCategoryVersion = value; }
		}

		public DeviceItem DeviceNodeItem
		{
			get { return m_deviceNodeItem; }
			set { m_deviceNodeItem = value; }
		}
		#endregion

		#region Search
		/// <summary>Searches each adapter of NetworkIfaceList and shows what it finds.</summary>
		public new void Refresh()
		{
			// The new modifier hides Control.Refresh instead of overriding it, so a call through a
			// Control or UserControl reference repaints and does not search.
			FilteredRefresh(null);
		}

		/// <summary>Searches as Refresh does and shows only the devices listed.</summary>
		public void FilteredRefresh(DeviceImportCollection items)
		{
			// An empty address removes every device node, raising CleanupDevice for each, along
			// with the category nodes they empty; adapter nodes stay, so adapters searched before
			// keep their nodes.
			DeleteDeviceNode(m_tree.Nodes, "");
			// The worker enumerates its own copy, so the UI thread may replace or change
			// NetworkIfaceList while a search runs.
			ArrayList adapters = new ArrayList(m_networkIfaceList);
			Thread thread = new Thread(delegate()
			{
				// Gives the worker the UI culture set in XToolResource.Culture, if any.
				XToolResource.SetThreadCulture();
				List<DeviceFinder> finders = new List<DeviceFinder>();
				List<Device[]> results = new List<Device[]>();
				foreach (string adapter in adapters)
				{
					DeviceFinder finder = CreateFinder(adapter);
					// Skips an adapter this machine hasn't, and one whose interface another entry
					// already found: two entries that resolve to the same interface are searched
					// once.
					if (finder == null || finders.Exists(delegate(DeviceFinder f) { return f.NetworkInterface.ToString() == finder.NetworkInterface.ToString(); }))
						continue;
					Device[] devices;
					try
					{
						devices = finder.Search();
					}
					catch
					{
						// A search that throws counts as finding nothing, so that adapter still
						// gets its node in ShowResults.
						devices = new Device[0];
					}
					finder.ReleaseSockets();
					finders.Add(finder);
					// finders and results stay index-aligned; ShowResults pairs finders[i] with
					// results[i].
					results.Add(devices);
				}
				try
				{
					// The worker only searches; every tree change happens in ShowResults on the UI
					// thread, queued here without waiting.
					BeginInvoke(new ThreadStart(delegate { ShowResults(finders, results, items); }));
				}
				catch (InvalidOperationException)
				{
					// the window has closed: nothing to show
				}
			});
			// A background thread does not keep the process running when the application exits.
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>A finder for the adapter named, or null when this machine hasn't it.</summary>
		private DeviceFinder CreateFinder(string adapter)
		{
			DeviceFinder finder = new DeviceFinder(true);
			finder.NetworkInterface = finder.FindInterface(adapter);
			// Null when FindInterface finds no interface for the name; callers skip such adapters
			// or report failure.
			return finder.NetworkInterface != null ? finder : null;
		}

		/// <summary>
		/// Builds the nodes for each finder's results, raises DeviceExplorerFindComplete, reports
		/// what was not found and selects a node. With items null every device is shown; otherwise
		/// only the devices that match an import item by hardware address are shown.
		/// </summary>
		private void ShowResults(List<DeviceFinder> finders, List<Device[]> results, DeviceImportCollection items)
		{
			TreeNode first = null;
			int count = 0;
			// Starts as a copy of the import list; each matched item is removed, so what remains
			// at the end is the items no adapter found.
			List<DeviceImportItem> missing = items == null ? new List<DeviceImportItem>() : new List<DeviceImportItem>(items);
			for (int i = 0; i < finders.Count; i++)
			{
				TreeNode adapterNode = GetAdapterNode(finders[i].NetworkInterface.ToString());
				if (first == null)
					first = adapterNode;
				foreach (Device device in results[i])
				{
					if (items != null)
					{
						// Matches ignore case, so "00-20-4a-10-00-01" matches "00-20-4A-10-00-01".
						// Because a matched item leaves missing, a second device with the same
						// hardware address, say on another adapter, finds no item and is skipped.
						DeviceImportItem item = missing.Find(delegate(DeviceImportItem it) { return string.Compare(it.HardwareAddress, device.HardwareAddress, true) == 0; });
						if (item == null)
							continue;
						missing.Remove(item);
						// An imported name is used only when the device reports none.
						if (device.m_name.Length == 0)
							device.m_name = item.Name;
					}
					AddDeviceNode(adapterNode, device);
					count++;
				}
			}
			m_root.Expand();
			if (DeviceExplorerFindComplete != null)
				DeviceExplorerFindComplete(finders.Count > 0 ? finders[0] : null, null);
			if (items != null && items.DisplayWarnings && missing.Count > 0)
			{
				string list = "";
				foreach (DeviceImportItem item in missing)
					list += "\n" + item.HardwareAddress + " " + item.IPAddress + " " + item.Name;
				MessageBox.Show(this, string.Format(LtxResource.GetString("Message", "ImportWarning"), list), LtxResource.GetString("Caption", "ImportWarning"));
			}
			// An empty unfiltered search gets its own message; a filtered one reports through the
			// import warning instead.
			if (count == 0 && items == null)
				MessageBox.Show(this, LtxResource.GetString("Message", "NoDevicesFound"), LtxResource.GetString("Caption", "NoDevicesFound"));
			// Clearing first makes the next assignment a change even when that node was already
			// selected, so AfterSelect fires and DeviceTreeAfterSelect reaches listeners again.
			m_tree.SelectedNode = null;
			// The root is selected when no adapter was searched.
			m_tree.SelectedNode = first != null ? first : m_root;
		}

		/// <summary>Finds the device at an address through the first adapter and adds it to the tree;
		/// throws for an address no device can have.</summary>
		public void AddDevice(IPAddress address)
		{
			byte host = address.GetAddressBytes()[3];
			if (host == 0 || host == 255)
				throw new ArgumentException(LtxResource.GetString("Message", "No_0or255"));
			// Only the first listed adapter is used; an empty list or an adapter absent here
			// leaves finder null and ends in the failure message.
			DeviceFinder finder = m_networkIfaceList.Count > 0 ? CreateFinder((string)m_networkIfaceList[0]) : null;
			Device device = null;
			if (finder != null)
			{
				// The lookup runs on the UI thread and blocks it; the finally restores the cursor
				// and releases the sockets even when FindDevice throws, and the exception still
				// reaches the caller.
				Cursor = Cursors.WaitCursor;
				try
				{
					device = finder.FindDevice(address);
				}
				finally
				{
					finder.ReleaseSockets();
					Cursor = Cursors.Default;
				}
			}
			if (device == null)
			{
				MessageBox.Show(this, string.Format(LtxResource.GetString("Message", "AddDeviceFail"), address), LtxResource.GetString("Caption", "AddDeviceFail"));
				return;
			}
			// A device already shown with that hardware address, for example at its old IP
			// address, is removed first, with CleanupDevice, so it never appears twice.
			RemoveDeviceNode(device.HardwareAddress);
			TreeNode adapterNode = GetAdapterNode(finder.NetworkInterface.ToString());
			AddDeviceNode(adapterNode, device);
			m_tree.SelectedNode = null;
			m_tree.SelectedNode = adapterNode;
		}
		#endregion

		#region Nodes
		private TreeNode GetAdapterNode(string text)
		{
			foreach (TreeNode node in m_root.Nodes)
			{
				if (node.Text == text)
					return node;
			}
			// Unknown adapter text gets a new node at the end of the root's children.
			return m_root.Nodes.Add(text);
		}

		private string CategoryText(Device device)
		{
			string text = device.FirmwareType.Category;
			// With versions on, category "A" at version "1.2" gives "A 1.2", so devices of one
			// category but different firmware get separate category nodes.
			if (m_useCategoryVersion)
				text += " " + device.FirmwareVersion;
			return text;
		}

		private void AddDeviceNode(TreeNode adapterNode, Device device)
		{
			string category = CategoryText(device);
			TreeNode categoryNode = null;
			foreach (TreeNode node in adapterNode.Nodes)
			{
				if (node.Text == category)
					categoryNode = node;
			}
			if (categoryNode == null)
				categoryNode = adapterNode.Nodes.Add(category);
			DeviceTreeNode deviceNode = new DeviceTreeNode(device);
			SetDeviceNodeText(deviceNode);
			categoryNode.Nodes.Add(deviceNode);
			// Both parents are expanded so the new device is visible.
			adapterNode.Expand();
			categoryNode.Expand();
		}

		public DeviceTreeNode FindDeviceTreeNodeByHwAddress(TreeNodeCollection nodes, string hardwareAddress)
		{
			// Searches depth first, checking each node before its children, and returns the first
			// match; the compare is exact and case-sensitive. Pass m_tree.Nodes to search the
			// whole tree.
			foreach (TreeNode node in nodes)
			{
				DeviceTreeNode deviceNode = node as DeviceTreeNode;
				if (deviceNode != null && deviceNode.Device != null && deviceNode.Device.HardwareAddress == hardwareAddress)
					return deviceNode;
				deviceNode = FindDeviceTreeNodeByHwAddress(node.Nodes, hardwareAddress);
				if (deviceNode != null)
					return deviceNode;
			}
			return null;
		}

		public DeviceTreeNode FindDeviceTreeNode(TreeNodeCollection nodes, Device device)
		{
			return FindDeviceTreeNodeByHwAddress(nodes, device.HardwareAddress);
		}

		public void SetDeviceNodeText(DeviceTreeNode node)
		{
			Device device = node.Device;
			string text = device.Address.ToString();
			if (m_deviceNodeItem == DeviceItem.HardwareAddress)
				text = device.HardwareAddress;
			else if (m_deviceNodeItem == DeviceItem.Name && device.m_name.Length > 0)
				text = device.m_name;
			if (node.Text != text)
				node.Text = text;
		}

		public void UpdateDeviceNodeText()
		{
			// Re-texts every device node in the tree; call it after changing DeviceNodeItem.
			UpdateDeviceNodeText(m_tree.Nodes);
		}

		private void UpdateDeviceNodeText(TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				if (node is DeviceTreeNode)
					SetDeviceNodeText((DeviceTreeNode)node);
				UpdateDeviceNodeText(node.Nodes);
			}
		}

		/// <summary>Moves the device's node to the category it now belongs to.</summary>
		public void UpdateCategory(Device device)
		{
			DeviceTreeNode node = FindDeviceTreeNode(m_tree.Nodes, device);
			// Nothing happens when the device has no node or its category text has not changed.
			if (node == null || node.Parent.Text == CategoryText(node.Device))
				return;
			// The adapter is taken before RemoveNode, which detaches the node and may remove the
			// emptied category node.
			TreeNode adapterNode = node.Parent.Parent;
			RemoveNode(node);
			// AddDeviceNode makes a new DeviceTreeNode, so a caller holding the old node now holds
			// one outside the tree; no CleanupDevice is raised for the move.
			AddDeviceNode(adapterNode, node.Device);
		}

		public void RemoveDeviceNode(string hardwareAddress)
		{
			// Only the first node with that address is removed.
			DeviceTreeNode node = FindDeviceTreeNodeByHwAddress(m_tree.Nodes, hardwareAddress);
			if (node != null)
			{
				if (CleanupDevice != null)
					CleanupDevice(node.Device);
				RemoveNode(node);
			}
		}

		/// <summary>Removes the device nodes with the hardware address, or all of them for "".</summary>
		public void DeleteDeviceNode(TreeNodeCollection nodes, string hardwareAddress)
		{
			// Walks backwards so that removing nodes[i] does not shift the indexes still to visit.
			for (int i = nodes.Count - 1; i >= 0; i--)
			{
				DeviceTreeNode node = nodes[i] as DeviceTreeNode;
				if (node == null)
					DeleteDeviceNode(nodes[i].Nodes, hardwareAddress);
				else if (hardwareAddress.Length == 0 || node.Device.HardwareAddress == hardwareAddress)
				{
					if (CleanupDevice != null)
						CleanupDevice(node.Device);
					RemoveNode(node);
				}
			}
		}

		/// <summary>Removes a device node and the category node it leaves empty.</summary>
		private void RemoveNode(TreeNode node)
		{
			TreeNode parent = node.Parent;
			node.Remove();
			// Removing the last device of a category removes that category node too; an adapter
			// node's parent is the root and the root has no parent, so neither is ever removed
			// here.
			if (parent != null && parent.Nodes.Count == 0 && parent.Parent != null && parent.Parent != m_root)
				parent.Remove();
		}

		public void SelectDeviceTreeNode(Device device)
		{
			DeviceTreeNode node = FindDeviceTreeNode(m_tree.Nodes, device);
			if (node != null)
				m_tree.SelectedNode = node;
		}

		/// <summary>Reads the selected node again: a device's details, or a new search for the root or an adapter.</summary>
		public void ProcessSelected()
		{
			TreeNode node = m_tree.SelectedNode;
			// A device node, or any node two levels below the root such as a category, goes to
			// DeviceTreeAfterSelect; the root, an adapter node or no selection asks for a new
			// search instead.
			if (node is DeviceTreeNode || (node != null && node.Parent != null && node.Parent.Parent != null))
			{
				if (DeviceTreeAfterSelect != null)
					DeviceTreeAfterSelect(node, EventArgs.Empty);
			}
			else if (DeviceExplorerSearch != null)
				DeviceExplorerSearch(this, EventArgs.Empty, false);
		}

		private void Tree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Every selection with a node is forwarded, with that node as sender.
			if (DeviceTreeAfterSelect != null && e.Node != null)
				DeviceTreeAfterSelect(e.Node, EventArgs.Empty);
		}
		#endregion
	}
}
