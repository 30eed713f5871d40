using UnityEngine;
using System.Collections;
using System.Net;
using System.Collections.Generic;

public class NotificationController : MonoBehaviour
{
    /// <summary>
    /// Nombre de la APP
    /// </summary>
    public string _app_name;
    /// <summary>
    /// Es el SENDER ID dentro del codigo "" completa los 0
    /// </summary>
    public string[] _sender_android_id;
    /// <summary>
    /// Es el SENDER ID dentro del codigo "" completa los 0
    /// </summary>
    public string[] _sender_ios_id;
    /// <summary>
    /// Server
    /// </summary>
    public string _url;
    /// <summary>
    /// Log de estados GCM
    /// </summary>
    string _log;

    void Start()
    {
        StartAndroidGCM();
    }

    private void StartAndroidGCM()
    {
        GCM.Initialize();
        GCM.SetErrorCallback((string errorId) => {
            Debug.Log("Error!!! " + errorId);
            _log = "Error: " + errorId;
        });
        GCM.SetMessageCallback((Dictionary<string, object> table) => {
            Debug.Log("Message!!!");
            _log = "Message: " + System.Environment.NewLine;
            foreach (string key in table.Keys)
            {
                _log += key + "=" + table[key] + System.Environment.NewLine;
            }
        });
        GCM.SetRegisteredCallback((string registrationId) => {
            Debug.Log("Registered!!! " + registrationId);
            _log = "Register: " + registrationId;
        });
        GCM.SetUnregisteredCallback((string registrationId) => {
            Debug.Log("Unregistered!!! " + registrationId);
            _log = "Unregister: " + registrationId;
        });
        GCM.SetDeleteMessagesCallback((total) => {
            Debug.Log("DeleteMessages!!! " + total);
            GCM.ShowToast("DeleteMessaged!!!");
            _log = "DeleteMessages: " + total;
        });
    }

    private void StartIosGCM(){
        
    }

    public void RegisterDevice( )
    {
        PlayerPrefs.SetString("gcmSuccess", "false");
        if (TransferFiles.isConnectionToInternet()) {
            Debug.Log ("-- tengo conexion a internet --");
            if (!PlayerPrefs.HasKey ("REGISTER_GCM")) {
                #if UNITY_ANDROID
                GCM.Register (_sender_android_id);
                #endif
                StartCoroutine (SaveDataGCM ());
            } else {
                StartCoroutine (UpdateDataGCM ());
            }
        } else {
            Debug.Log("-- no tengo conexion a internet --");
            PlayerPrefs.SetString("gcmSuccess", "true");
        }
    }

    public bool HasConecction()
    {
        try
        {
            using (var client = new WebClient())
            using (var stream = client.OpenRead("http://www.google.com"))
            {
                return true;
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Guarda los datos en el servidor
    /// </summary>
    /// <returns>The data GCM.</returns>
    IEnumerator SaveDataGCM()
    {
        while (GCM.GetRegistrationId() == string.Empty)
        {
            yield return new WaitForSeconds(0.1f);
        }
        string registerId = GCM.GetRegistrationId();

        WWWForm form = new WWWForm();
        form.AddField("name", SystemInfo.deviceModel);
        form.AddField("email", Application.systemLanguage.ToString());
        form.AddField("regId", registerId);
        form.AddField("platform", Application.platform.ToString());
        form.AddField("table", _app_name);

        WWW www = new WWW(_url + "/register.php", form);
        yield return www;

        if (www.error != null && www.error != string.Empty)
        {
            Debug.Log("error : " + www.error);
        }
        else
        {
            PlayerPrefs.SetString("REGISTER_GCM", "true");
            Debug.Log("-- se registro --");
            Debug.Log("success");
        }
        Debug.Log("registerId : " + registerId);
        PlayerPrefs.SetString("gcmSuccess", "true");
    }

    /// <summary>
    /// Actualiza los datos en el servidor
    /// </summary>
    /// <returns>The data GCM.</returns>
    IEnumerator UpdateDataGCM()
    {
        while (GCM.GetRegistrationId() == string.Empty)
        {
            yield return new WaitForSeconds(0.1f);
        }
        string registerId = GCM.GetRegistrationId();

        WWWForm form = new WWWForm();
        form.AddField("name", SystemInfo.deviceModel);
        form.AddField("email", PlayerPrefs.GetString ("currentLanguage"));
        form.AddField("regId", registerId);
        form.AddField("table", _app_name);

        WWW www = new WWW(_url + "/update.php", form);
        yield return www;

        if (www.error != null && www.error != string.Empty)
        {
            Debug.Log("error : " + www.error);
        }
        else
        {
            PlayerPrefs.SetString("REGISTER_GCM", "true");
            Debug.Log("-- se actualizo --");
            Debug.Log("success");
        }
        Debug.Log("registerId : " + registerId);
        PlayerPrefs.SetString("gcmSuccess", "true");
    }

    /// <summary>
    /// Separa el codigo en bloques de 8 caracteres
    /// </summary>
    /// <returns>The to convert string.</returns>
    /// <param name="reg">Reg.</param>
    string ArtificeToConvertString(string reg)
    {
        string cadena = string.Empty;
        int contador = 0;
        int separador = 1;
        for (int i = 0; i < reg.Length; i++)
        {
            if(contador == (8 * separador)){
                cadena += " ";
                separador++;
            }
            contador++;
            cadena += reg[i];
        }
        return cadena;
    }
}
