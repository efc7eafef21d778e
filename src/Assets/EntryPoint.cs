/*
 * Shows the current user id on start and wires the login button to Auth.Login. When login calls
 * back, the id and name labels are refreshed from SandboxDM.
 */
using Penguin.DM;
using Penguin.DM.Dbapi;
using UnityEngine;
using UnityEngine.UI;
using Jackpot;

public class EntryPoint : MonoBehaviour
{
    [SerializeField]
    private Text userIdText;

    [SerializeField]
    private Text userNameText;

    [SerializeField]
    private Button loginBtton;

    [SerializeField]
    private InputField renameInputField;

    [SerializeField]
    private Button renameButton;

    // Use this for initialization
    private void Start()
    {
        this.userIdText.text = SandboxDM.UserId.ToString();
        this.loginBtton.onClick.AddListener(() =>
            {
                Auth.Login(() =>
                {
                    // These values are read inside the login callback, so they show what SandboxDM
                    // holds once login has completed, not the id shown by Start.
                    this.userIdText.text = SandboxDM.UserId.ToString();
                    this.userNameText.text = SandboxDM.Name;
                });
            });
    }
}
