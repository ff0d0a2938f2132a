// The start's part of the host: the objects Unity would load from the Login and Main scenes and the
// prefabs they add, made here because the scenes and prefabs are not in the project.
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Read only when BuildLogin runs, where it is assigned to the new SocketClient, so a change
    /// has to be made before the Login scene is built to reach that socket.
    /// </summary>
    public static string ServerIP = "127.0.0.1";

    /// <summary>
    /// These three fields are written only by BuildLogin and BuildMain; they stay null until the
    /// matching scene is built and point at the newest objects after each rebuild.
    /// </summary>
    public static Login login;
    public static GameObject loginButton;
    public static Main main;

    // Puts the prefabs and art the first scenes load at their Resources paths, and registers the scenes.
    public static void Register()
    {
        GameObject reconnect = Host.Prefab("Prefabs/ReconnectPanel");
        // The label is made before InternetReconnect so the next line can hand it straight to that
        // component's waitCountLabel field.
        UILabel waitCount = Child(reconnect, "waitCountLabel").AddComponent<UILabel>();
        reconnect.AddComponent<InternetReconnect>().waitCountLabel = waitCount;

        GameObject badPanel = Host.Prefab("Prefabs/NetWorkBadPanel");
        Child(badPanel, "btnClose").AddComponent<UIButton>();

        Host.PlaceBlankSprites("Res/New/GamePlay/USER_FACE_IMAGE", 199);

        // Only the methods are passed here; nothing in either scene exists until Host calls
        // BuildLogin or BuildMain.
        Host.AddScene("Login", BuildLogin);
        Host.AddScene("Main", BuildMain);
    }

    static void BuildLogin()
    {
        GameObject root = new GameObject("UI Root");
        GameObject script = Child(root, "LoginScript");
        script.AddComponent<AudioSource>();
        // AddComponent runs Awake at once on an active object, so SocketClient's ServerIP and
        // Livein are set before Login is added further down, and are already in place if Login
        // reads them while it starts.
        SocketClient socket = script.AddComponent<SocketClient>();
        socket.ServerIP = ServerIP;
        socket.Livein = false;
        script.AddComponent<cn.sharesdk.unity3d.ShareSDK>();
        login = script.AddComponent<Login>();

        login.LoginObject = Child(root, "LoginObject");
        GameObject wechat = Child(login.LoginObject, "BtnLoginWithWeChat");
        wechat.AddComponent<UISprite>();
        Button(wechat, login, "WeChatLoginButtonTapped");

        login.AgreeObject = Child(root, "AgreeObject");
        // Of these login objects only LoginObject and pcLoginObject stay active, so both button
        // paths start visible.
        login.AgreeObject.SetActive(false);
        login.OldAppObject = Child(root, "OldAppObject");
        login.OldAppObject.SetActive(false);
        login.WaitingPanel = Child(root, "WaitingPanel");
        login.WaitingPanel.SetActive(false);

        login.pcLoginObject = Child(root, "pcLoginObject");
        login.LabelID = Child(login.pcLoginObject, "LabelID").AddComponent<UILabel>();
        loginButton = Child(login.pcLoginObject, "BtnLogin");
        Button(loginButton, login, "LoginWithStatic");
    }

    static void BuildMain()
    {
        GameObject root = new GameObject("UI Root");
        Child(root, "BackgroundPanel").AddComponent<AudioSource>();
        GameObject lobby = Child(root, "MainScript");
        main = lobby.AddComponent<Main>();

        main.nickNameLabel = Label(lobby, "nickNameLabel");
        main.userID = Label(lobby, "userID");
        main.ItemLabel = Label(lobby, "ItemLabel");
        main.NoticeLabel = Label(lobby, "NoticeLabel");
        main.ItemCountLabel = Label(lobby, "JewelCount");
        main.MyItemCount = Label(lobby, "MyItemCount");
        main.userLogo = Child(lobby, "userLogo").AddComponent<UITexture>();
        main.userLogo.gameObject.AddComponent<Download2DSprite>();
        main.UserIcon = Child(lobby, "UserIcon").AddComponent<UI2DSprite>();

        main.ConnectToRoomFailed = Hidden(lobby, "RoomNumberFailedPanel");
        main.ConnectRoomObject = Hidden(lobby, "ConnectRoomPanel");
        main.CreateRoomOjbect = Hidden(lobby, "CreateRoomPanel");
        main.NoItemObject = Hidden(lobby, "NoItemPanel");
        main.AlertForJoinPanel = Hidden(lobby, "AlertForJoinPanel");
        main.WaitingPanel = Hidden(lobby, "WaitingPanel");
        main.BackToMyRoom = Hidden(lobby, "BackToMyRoom");
        main.AlertSixPlayerSuitPanel = Hidden(lobby, "AlertSixPlayerSuit");
        main.Background_Agent = Hidden(lobby, "Background_Agent");
        // Hidden returns the GameObject, so the UIPanel is added afterwards and the field holds
        // that component; as the object is already inactive, the panel's Awake waits until it is
        // activated.
        main.ShoppingDlgPanel = Hidden(lobby, "ShoppingDlgPanel").AddComponent<UIPanel>();
        main.ShoppingPassTruePanel = Hidden(lobby, "ShoppingPassTruePanel").AddComponent<UIPanel>();
        // These labels exist only in the hierarchy under the pass-true panel; their returned
        // UILabels are not stored anywhere.
        Label(main.ShoppingPassTruePanel.gameObject, "Password");
        Label(main.ShoppingPassTruePanel.gameObject, "AgentNameLabel");
        main.ShoppingPassFalsePanel = Hidden(lobby, "ShoppingPassFalsePanel").AddComponent<UIPanel>();
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        // Child never looks for an existing child with the same name, so repeated calls under one
        // parent add duplicates.
        go.transform.parent = parent.transform;
        return go;
    }

    public static GameObject Hidden(GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        go.SetActive(false);
        return go;
    }

    public static UILabel Label(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<UILabel>();
    }

    // A button whose click calls the named method, as the scene's NGUI event list does.
    public static UIButton Button(GameObject go, MonoBehaviour target, string method)
    {
        UIButton button = go.AddComponent<UIButton>();
        // The method is named by string, so renaming a handler such as Login.LoginWithStatic needs
        // the string at its Button call changed with it.
        button.onClick.Add(new EventDelegate(target, method));
        return button;
    }
}
