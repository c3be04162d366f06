/*
 * Keeps the login name in a stored string entry and the password in a field, saving the password
 * only while remember-password is on. Each change re-checks whether the battle button is usable.
 * After the window is shown, Load restores the saved values. If the login is no longer the default
 * value, it signs in one frame later by sending SignIn with the base page to the UI service.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
	public class WindowLogin : Window
	{
		[SerializeField]
		private InputField loginInputField;
		[SerializeField]
		private InputField passwordInputField;
		[SerializeField]
		private Toggle rememberPassword;
		[SerializeField]
		private string dataLoginId = "strings.login";
		[SerializeField]
		private Button toBattleButton;
		private DataString dataString;
		private string password = string.Empty;

		public string Login
		{
			get
			{
				// The entry is looked up on first use, so the property can be read before Start
				// has assigned it.
				if (this.dataString == null)
				{
					this.dataString = ReferenceType.Strings.GetData<DataString>(this.dataLoginId);
				}
				return this.dataString.Value;
			}
			set
			{
				if (this.dataString == null)
				{
					this.dataString = ReferenceType.Strings.GetData<DataString>(this.dataLoginId);
				}
				this.dataString.Set(value);
				this.SignInStatus();
			}
		}
		public string Password
		{
			get
			{
				return this.password;
			}
			set
			{
				this.password = value;
				if (this.rememberPassword.isOn)
				{
					SaveKey.Password.Set(value);
				}
				this.SignInStatus();
			}
		}
		protected override void AfterShow(object[] parameters)
		{
			base.AfterShow(new object[0]);
			this.Load();
		}
		protected override void Start()
		{
			base.Start();
			this.dataString = ReferenceType.Strings.GetData<DataString>("strings.login");
		}
		private IEnumerator LoadedRoutine()
		{
			yield return new WaitForSeconds(1f);
			this.SignIn();
			yield break;
		}
		private void Load()
		{
			if (!Application.isPlaying)
			{
				return;
			}
			this.Login = this.dataString.Value;
			this.rememberPassword.isOn = (SaveKey.RememberPassword.Get(1) == 1);
			this.loginInputField.text = this.dataString.Value;
			// The toggle is set before the password is read, because the Password setter saves
			// only while the toggle is on.
			if (this.rememberPassword.isOn)
			{
				this.Password = SaveKey.Password.Get(string.Empty);
				this.passwordInputField.text = this.Password;
			}
			if (this.Login != this.dataString.Reference.DefaultValue)
			{
				base.StartCoroutine(this.SingInRoutine());
				return;
			}
		}
		private IEnumerator SingInRoutine()
		{
			yield return null;
			this.SignIn();
			yield break;
		}
		private void SignInStatus()
		{
			// Both values need at least three characters, so login abc with password 12 leaves the
			// button disabled.
			this.toBattleButton.interactable = (this.dataString.Value.Length >= 3 && this.password.Length >= 3);
		}
		public void SetLogin(string value)
		{
			this.Login = value;
		}
		public void SetPassword(string value)
		{
			this.Password = value;
		}
		public void SetRemember()
		{
			SaveKey.RememberPassword.Set(this.rememberPassword.isOn ? 1 : 0);
		}
		public void SignIn()
		{
			StaticType.UI.Reaction(Message.SignIn, new object[]
			{
				Page.Base
			});
		}
	}
}
