/*
 * Menu entry that can hold child entries; setting Expanded or assigning Children makes every
 * child's Visible flag follow the expanded state and raises change notifications.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Abfallratgeber.Models;

namespace Abfallratgeber.Core.Pages.Base.MasterDetail
{
	public class MasterPageItem: IExpandableGroup, IExpandableItem, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public string Title { get; set; }
		public NavigationPage Page { get; set; }
		public bool Visible { get; set; }
		public object Parameter { get; set; }

		private List<MasterPageItem> _children;
		public List<MasterPageItem> Children
		{
			get =>  _children;
			set
			{
				_children = value;
				if (_children != null)
				{
					foreach (var child in _children)
					{
						child.Visible = _expanded;
					}
				}
				OnPropertyChanged("Children");
			}
		}

		private bool _expanded;
		public bool Expanded
		{
			get => _expanded;
			set
			{
				_expanded = value;
				if (_children != null)
				{
					foreach (var child in _children)
					{
						child.Visible = value;
					}
				}

				OnPropertyChanged("Expanded");
				OnPropertyChanged("Children");
			}
		}

		/// <summary>
		/// Computed on every read from the children's Visible flags, zero when there are no
		/// children; no change notification is raised for it.
		/// </summary>
		public int ExpandedItemsCount
		{
			get
			{
				return Children?.Count(x => x.Visible) ?? 0;
			}
		}

		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		public MasterPageItem()
		{
			// Items start visible; a parent later overrides this through its Expanded or Children
			// setter.
			Visible = true;
		}
	}
}
