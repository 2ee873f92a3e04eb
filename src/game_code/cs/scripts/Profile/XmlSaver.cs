// Game class missing from the files (XmlSaver): XML (de)serialization of the save and config data, the game's own
// obfuscation (AES with a fixed key, Base64) and file IO; a file name that is not a full path lives under Application.persistentDataPath.
using UnityEngine;
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Security.Cryptography;

public class XmlSaver
{
	const string TAIL = "DATAEND";
	static readonly byte[] key = Encoding.UTF8.GetBytes("NaughtyKitties2-XmlSaver-Key-256");

	static string FullPath(string _fileName)
	{
		return Path.IsPathRooted(_fileName) ? _fileName : Path.Combine(Application.persistentDataPath, _fileName);
	}

	static byte[] Crypt(byte[] _data, bool _encrypt)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			aes.Mode = CipherMode.ECB;
			aes.Padding = PaddingMode.PKCS7;
			ICryptoTransform t = _encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor();
			return t.TransformFinalBlock(_data, 0, _data.Length);
		}
	}

	public static string Encrypt(string _text)
	{
		return Convert.ToBase64String(Crypt(Encoding.UTF8.GetBytes(_text), true));
	}

	// the save's "DATAEND" tail (written by ProfileManager) is not part of the cipher text
	public static string Decrypt(string _text)
	{
		_text = _text.Trim();
		if (_text.EndsWith(TAIL))
			_text = _text.Substring(0, _text.Length - TAIL.Length);
		return Encoding.UTF8.GetString(Crypt(Convert.FromBase64String(_text), false));
	}

	static Dictionary<Type, XmlSerializer> serializers = new Dictionary<Type, XmlSerializer>();

	// Unity objects (prefabs, sprites) are scene references, not data: left out of the XML
	static XmlSerializer Serializer(Type _type)
	{
		XmlSerializer s;
		if (serializers.TryGetValue(_type, out s))
			return s;
		XmlAttributeOverrides o = new XmlAttributeOverrides();
		Ignore(_type, o, new HashSet<Type>());
		return serializers[_type] = new XmlSerializer(_type, o);
	}

	static void Ignore(Type _type, XmlAttributeOverrides _o, HashSet<Type> _seen)
	{
		while (_type.IsArray || (_type.IsGenericType && _type.GetGenericArguments().Length == 1))
			_type = _type.IsArray ? _type.GetElementType() : _type.GetGenericArguments()[0];
		if (_type.IsPrimitive || _type == typeof(string) || _type.IsEnum || !_seen.Add(_type))
			return;
		foreach (MemberInfo m in _type.GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
		{
			Type t = m is FieldInfo ? ((FieldInfo)m).FieldType : m is PropertyInfo ? ((PropertyInfo)m).PropertyType : null;
			if (t == null)
				continue;
			Type e = t;
			while (e.IsArray)
				e = e.GetElementType();
			if (typeof(UnityEngine.Object).IsAssignableFrom(e))
				_o.Add(_type, m.Name, new XmlAttributes { XmlIgnore = true });
			else
				Ignore(t, _o, _seen);
		}
		if (_type.BaseType != null)
			Ignore(_type.BaseType, _o, _seen);
	}

	public static string SerializeObject(object _obj, Type _type)
	{
		StringWriter writer = new StringWriter();
		Serializer(_type).Serialize(writer, _obj);
		return writer.ToString();
	}

	public static object DeserializeObject(string _xml, Type _type)
	{
		return Serializer(_type).Deserialize(new StringReader(_xml));
	}

	public static object DecryptObject(string _data, Type _type)
	{
		return DeserializeObject(Decrypt(_data), _type);
	}

	public static void CreateFile(string _fileName, string _data)
	{
		string path = FullPath(_fileName);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, _data);
	}

	public static string LoadFile(string _fileName)
	{
		return File.ReadAllText(FullPath(_fileName));
	}

	public static void CreateXML(string _fileName, string _data)
	{
		CreateFile(_fileName, Encrypt(_data));
	}

	// decrypted content, or "ERROR" (ProfileManager checks for it) when the file cannot be read back
	public static string LoadXML(string _fileName)
	{
		try
		{
			return Decrypt(LoadFile(_fileName));
		}
		catch (Exception e)
		{
			Debug.LogWarning("XmlSaver: cannot load " + _fileName + ": " + e.Message);
			return "ERROR";
		}
	}

	public static bool hasFile(string _fileName)
	{
		return File.Exists(FullPath(_fileName));
	}

	// complete when the write reached the "DATAEND" tail; a save written without it (the first one) must decrypt whole
	public static bool CheckDataValid(string _fileName)
	{
		if (!hasFile(_fileName))
			return false;
		string data = LoadFile(_fileName);
		if (data.EndsWith(TAIL))
			return true;
		try
		{
			return Decrypt(data).TrimStart('\uFEFF').StartsWith("<");
		}
		catch (Exception)
		{
			return false;
		}
	}
}
