/*
 * Holds what the device manager window shows: the adapter's MAC and firmware text, the QoS
 * settings as enumCAP values, two override flags and four CA numbers. Each property writes through
 * one shared setter that raises PropertyChanged only on a real change, so bound controls refresh.
 * PriorityGroup rows pair a number with a CAP for the VLAN and TOS maps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Telberia.HomePlug.Device.Manager
{
	/// <summary>
	/// Four levels, CAP0 to CAP3, which give 0 to 3 when cast to int.
	/// </summary>
	public enum enumCAP
	{
		CAP0,
		CAP1,
		CAP2,
		CAP3
	}

	// one row of a priority map: the VLAN priority or TOS value and the channel access priority it gets
	public class PriorityGroup
	{
		public int No { get; set; }
		public enumCAP CAP { get; set; }
	}

	public class VLANGroup : PriorityGroup
	{
	}

	public class TOSGroup : PriorityGroup
	{
	}

	// The window's DataContext; the poll thread and the QoS screen set it, the bindings follow.
	public class Data : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		private string mac;
		private string fwVersion;
		private bool enableTOSOver;
		private bool enableVLANOver;
		private enumCAP uniCastPriority;
		private enumCAP mcastPriority;
		private enumCAP igmpPriority;
		private enumCAP avStreamPriority;
		private int ca0;
		private int ca1;
		private int ca2;
		private int ca3;

		/// <summary>
		/// Stores the value and raises PropertyChanged only when the default comparer finds it
		/// different, so a poll that writes the same MAC again causes no rebinding.
		/// CallerMemberName supplies the calling property's name, and that name must match the
		/// binding path.
		/// </summary>
		private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
		{
			if (EqualityComparer<T>.Default.Equals(field, value)) return;
			field = value;
			// Raised on whichever thread runs the setter; with no subscriber nothing is sent.
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
		}

		/// <summary>
		/// Built again from Enum.GetValues on every read, so it lists CAP0 to CAP3 in declared
		/// order; it is never cached or notified.
		/// </summary>
		public enumCAP[] CAPs { get { return (enumCAP[])Enum.GetValues(typeof(enumCAP)); } }
		public string MAC { get { return mac; } set { Set(ref mac, value); } }
		public string FWVersion { get { return fwVersion; } set { Set(ref fwVersion, value); } }
		public bool EnableTOSOver { get { return enableTOSOver; } set { Set(ref enableTOSOver, value); } }
		public bool EnableVLANOver { get { return enableVLANOver; } set { Set(ref enableVLANOver, value); } }
		public enumCAP UniCastPriority { get { return uniCastPriority; } set { Set(ref uniCastPriority, value); } }
		public enumCAP McastPriority { get { return mcastPriority; } set { Set(ref mcastPriority, value); } }
		public enumCAP IGMPPriority { get { return igmpPriority; } set { Set(ref igmpPriority, value); } }
		public enumCAP AVStreamPriority { get { return avStreamPriority; } set { Set(ref avStreamPriority, value); } }
		public int CA0 { get { return ca0; } set { Set(ref ca0, value); } }
		public int CA1 { get { return ca1; } set { Set(ref ca1, value); } }
		public int CA2 { get { return ca2; } set { Set(ref ca2, value); } }
		public int CA3 { get { return ca3; } set { Set(ref ca3, value); } }
	}
}
