using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace MELMETIX.Tests
{
	/// <summary>Drives editors as a user would: calls their handlers and answers their message boxes.</summary>
	public static class Ui
	{
		/// <summary>Presses a form's button, or calls its private handler; returns the texts of the message boxes it showed (each answered with its default button).</summary>
		public static List<string> Click(object form, string handler)
		{
			return Answer(() =>
			{
				FieldInfo field = form.GetType().GetField(handler, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
				if (field != null)
					((Button)field.GetValue(form)).PerformClick();
				else
					form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(form, new object[] { form, EventArgs.Empty });
			});
		}

		/// <summary>Runs an action; returns the texts of the message boxes it showed (each answered with its default button).</summary>
		public static List<string> Answer(Action action)
		{
			List<string> shown = new List<string>();
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
					if (f.GetType().Name.Contains("MessageBox"))
					{
						shown.Add(string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text).Where(t => t != "")) + " " + f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f));
						f.DialogResult = DialogResult.OK;
						f.Close();
					}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Stop();
			}
			return shown;
		}

		/// <summary>Opens an editor as the host does (open shows it as a dialog); once a form of type T shows, runs the user's steps on it.</summary>
		public static bool Edit<T>(Func<bool> open, Action<T> steps) where T : Form
		{
			Exception failed = null;
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				T form = Application.OpenForms.OfType<T>().FirstOrDefault();
				if (form == null)
					return;
				timer.Stop();
				try
				{
					steps(form);
				}
				catch (Exception ex)
				{
					failed = ex;
					form.Close();
				}
			};
			timer.Start();
			bool ok = open();
			timer.Stop();
			if (failed != null)
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failed).Throw();
			return ok;
		}

		/// <summary>Picks an entry of a grid's combo cell as a user does (its drop-down, then the choice is committed); returns the entries the drop-down showed.</summary>
		public static List<string> Pick(DataGridView grid, int row, int column, string shown)
		{
			grid.CurrentCell = grid.Rows[row].Cells[column];
			grid.BeginEdit(false);
			ComboBox combo = (ComboBox)grid.EditingControl;
			List<string> entries = combo.Items.Cast<object>().Select(i => combo.GetItemText(i)).ToList();
			combo.SelectedIndex = entries.IndexOf(shown);
			grid.EndEdit();
			return entries;
		}

		public static T Get<T>(object form, string field)
		{
			return (T)form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(form);
		}
	}
}
