//--------------------------------------------------------
// Game Database Management
//--------------------------------------------------------

using UnityEngine;

/// <summary>
/// A lazily created single instance that encrypts Game.userData to one save file and restores it
/// from that file.
/// </summary>
public class FileManager {

    //파일 암호화
    System.Security.Cryptography.DESCryptoServiceProvider mCryptoProvider;

    //Encrypt: 암호화 , Decrypt: 복호화
    private string fileTotalPath;

    /// <summary>
    /// Key and IV both come from the ASCII bytes of this string, and DES takes exactly 8 bytes for
    /// each, so the string must stay 8 ASCII characters or the constructor throws.
    /// </summary>
    private readonly string SECRET_KEY = "CHANGEME";

    public FileManager()
    {
        // Every save, load and delete in this class uses this one path, and GetFilePath creates
        // its folder as well.
        fileTotalPath = GetFilePath("GameData.dat");
        mCryptoProvider = new System.Security.Cryptography.DESCryptoServiceProvider();
        mCryptoProvider.Key = System.Text.Encoding.ASCII.GetBytes(SECRET_KEY);
        mCryptoProvider.IV = System.Text.Encoding.ASCII.GetBytes(SECRET_KEY);
    }

    //자신을 static instace로 
    private static FileManager _instance = null;
    /// <summary>
    /// The instance is created on first read and reused afterwards, so all callers share one
    /// provider and one path.
    /// </summary>
    public static FileManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FileManager();
            }
            return _instance;
        }
    }

    void OnDestroy()
    {
        _instance = null;
    }

    //파일 경로 루트
    public string GetFilePath(string filename)
    {
        string temp = string.Empty;

        // iOS uses the temporary cache folder as it is.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            temp = Application.temporaryCachePath;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the last path segment is cut off and "/files" is appended, so
            // "/a/b/files" becomes "/a/b" and then "/a/b/files" again.
            temp = Application.persistentDataPath;
            temp = temp.Substring(0, temp.LastIndexOf("/"));
            temp += "/files";
        }
        else
        {
            // In the editor dataPath is the project's Assets folder, so "/p/Assets" becomes "/p"
            // and then "/p/Assets/StreamingAssets".
            temp = Application.dataPath;
            temp = temp.Substring(0, temp.LastIndexOf("/"));
            temp = System.IO.Path.Combine(temp, "Assets/StreamingAssets");
        }
        System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(temp);
        // The folder is created when it is missing, so that a later File.Open on the returned path
        // does not fail on a missing directory.
        if (!directoryInfo.Exists)
        {
            directoryInfo.Create();
        }
        return System.IO.Path.Combine(temp, filename);
    }

    /// <summary>
    /// Resolves the path and creates its folder by exactly the same platform rules as GetFilePath.
    /// </summary>
    public string GetDataFilePath(string filename)
    {
        string temp = string.Empty;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            temp = Application.temporaryCachePath;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            temp = Application.persistentDataPath;
            temp = temp.Substring(0, temp.LastIndexOf("/"));
            temp += "/files";
        }
        else
        {
            temp = Application.dataPath;
            temp = temp.Substring(0, temp.LastIndexOf("/"));
            temp = System.IO.Path.Combine(temp, "Assets/StreamingAssets");
        }
        System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(temp);
        if (!directoryInfo.Exists)
        {
            directoryInfo.Create();
        }
        return System.IO.Path.Combine(temp, filename);
    }

    //파일리셋
    public void Reset()
    {

        // With the file gone, the next LoadData returns false and UserData falls back to Init
        // defaults.
        if (System.IO.File.Exists(fileTotalPath))
        {
            System.IO.File.Delete(fileTotalPath);
        }
    }

    //파일을 지우기
    public void DeleteData()
    {
        // Deletes the file the same way Reset does, but also logs whether a file was there.
        if (System.IO.File.Exists(fileTotalPath))
        {
            System.IO.File.Delete(fileTotalPath);
            UnityEngine.Debug.Log("파일삭제완료!!");
        }
        else
        {
            UnityEngine.Debug.Log("파일없음.....");
        }
    }

    //개인정보 저장
    public void SaveData()
    {
        // Game.userData is serialized as UserData with the shared provider; if serialization
        // fails, the previous file stays as it is.
        SerializeEncryptObject(fileTotalPath, Game.userData, typeof(UserData), mCryptoProvider);
    }


    //개인정보 불러오기
    public bool LoadData()
    {
        //파일을 체크한다
        if (System.IO.File.Exists(fileTotalPath))
        {
            //지정한 파일에서 XML스트링을 읽어온다
            string xmlString = LoadXmlFromEncryptFile(fileTotalPath, mCryptoProvider);

            //NULL이 아니라면 나는 개인정보 스크립트를 불러온다
            if (xmlString != "NULL")
            {
                //디시리얼 라이즈드 오브젝트를 통해서 나의 개인정보를 불러온다
                UserData loaded = (UserData)DeserializeObject(xmlString, typeof(UserData));
                // Game.userData is replaced only when decryption and parsing both succeed; a
                // missing file, the "NULL" marker or a parse failure all fall through to the false
                // below.
                if (loaded != null)
                {
                    Game.userData = loaded;
                    return true;
                }
            }
        }

        // A false result makes UserData.LoadData call Init.
        return false;
    }

    //객체를 역직렬화하여 다시 되돌린다
    private object DeserializeObject(string pXmlizedString, System.Type type)
    {
        // Any failure here deletes the save at fileTotalPath, so a corrupt save is thrown away and
        // the next load starts fresh. This includes the empty string that a read error produces.
        try
        {
            System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(type);
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(StringToUTF8ByteArray(pXmlizedString));
            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
            // With no resolver set, the reader fetches no external resources that the XML refers
            // to.
            settings.XmlResolver = null;
            System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(memoryStream, settings);
            return xs.Deserialize(xmlReader);
        }
        catch (System.Exception e)
        {
            System.IO.File.Delete(fileTotalPath);
            UnityEngine.Debug.LogWarning(e.ToString());
            return null;
        }
    }

    //UTF 바이트 배열로 문자열을 변환
    private byte[] StringToUTF8ByteArray(string pXmlString)
    {
        // GetBytes writes no byte order mark, and the StreamReader used on load has already
        // consumed the one the writer added.
        System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
        return encoding.GetBytes(pXmlString);
    }


    //직렬화 된 데이터를 파일에 저장
    private void SerializeEncryptObject(string path, object obj, System.Type type, System.Security.Cryptography.DESCryptoServiceProvider key)
    {
        // The new save is written beside the old one, which it replaces only once it is whole.
        string tempPath = path + ".tmp";
        // This flag is set only after Serialize returns, so a partial or failed write never
        // replaces the real save.
        bool bSaved = false;
        // Crypto와 Stream 정리
        using (System.IO.FileStream fStream = System.IO.File.Open(tempPath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
        {
            // Text goes from the writer through the DES encryptor into the temp file. Closing the
            // CryptoStream writes the final padded block, so it must close before the file stream
            // does.
            using (System.Security.Cryptography.CryptoStream cStream = new System.Security.Cryptography.CryptoStream(fStream, key.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write))
            {
                using (System.IO.StreamWriter writer = new System.IO.StreamWriter(cStream, System.Text.Encoding.UTF8))
                {
                    //xml 직렬화
                    try
                    {
                        //네임스페이스 생략
                        System.Xml.Serialization.XmlSerializerNamespaces ns = new System.Xml.Serialization.XmlSerializerNamespaces();
                        // Mapping an empty prefix to an empty namespace keeps the serializer from
                        // adding the xsi and xsd declarations to the root element.
                        ns.Add("", "");

                        //직렬화할 인스턴스 만들기
                        System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(type);
                        ser.Serialize(writer, obj, ns);
                        bSaved = true;
                    }
                    catch (System.Exception e)
                    {
                        UnityEngine.Debug.LogWarning(e.ToString());

                    }
                    finally
                    {
                        // Closing from inner to outer first pushes the writer's buffer into the
                        // CryptoStream, then writes the final block, and only then closes the
                        // file.
                        writer.Close();
                        cStream.Close();
                        fStream.Close();
                    }
                }
            }
        }
        if (bSaved)
        {
            // Overwriting is allowed, so the old save is replaced in one copy once the new file is
            // complete.
            System.IO.File.Copy(tempPath, path, true);
        }
        // The temp file is removed whether or not the save succeeded.
        System.IO.File.Delete(tempPath);
    }

    private string LoadXmlFromEncryptFile(string _filePath, System.Security.Cryptography.DESCryptoServiceProvider key)
    {
        // The string "NULL", not a null reference, marks a missing file; LoadData compares against
        // this string.
        if (System.IO.File.Exists(_filePath) == false)
        {
            return "NULL";
        }
        using (System.IO.FileStream fStream = System.IO.File.Open(_filePath, System.IO.FileMode.Open))
        {
            // The decryptor is built from the same key and IV used for saving; a file written with
            // other values fails on its padding or yields unreadable text.
            using (System.Security.Cryptography.CryptoStream cStream = new System.Security.Cryptography.CryptoStream(fStream, key.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Read))
            {

                using (System.IO.StreamReader reader = new System.IO.StreamReader(cStream, System.Text.Encoding.UTF8))
                {
                    try
                    {
                        // The finally block still runs after this return, so the streams are
                        // closed before the text is handed back.
                        return reader.ReadToEnd();

                    }
                    catch (System.Exception e)
                    {
                        // On a read or padding error the text is dropped and control falls through
                        // to the empty string below.
                        UnityEngine.Debug.LogWarning(e.ToString());

                    }
                    finally
                    {
                        reader.Close();
                        cStream.Close();
                        fStream.Close();
                    }
                }
            }
        }

        // An empty string is not the "NULL" marker, so LoadData parses it, and the parse failure
        // deletes the file.
        return string.Empty;
    }

}
