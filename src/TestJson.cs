/*
 * Serializes a sample testdata with JsonUtility and parses a fixed string with JsonParser. It then
 * reads the serialized text back with JsonUtility and logs that text.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class testdata
{
   public int a;
    public float b;
    public string c;
    public Dictionary<string, string> d;
}

public class TestJson : MonoBehaviour {

	// Use this for initialization
	void Start () {
        testdata data = new testdata();
        data.a = 1;
        data.b = 2.3f;
        data.c = "ok";
        data.d = new Dictionary<string, string>();
        data.d.Add("1", "ok1");
        data.d.Add("2", "ok2");

        // JsonUtility does not serialize Dictionary fields, so d is left out of str and stays null
        // in dataret.
        string str= JsonUtility.ToJson(data);
        string teststr = "{\"a\":1,\"b\":2.3,\"c\":\"ok\",\"d\":{\"dd\":\"1\"}}";
       testdata ret= JsonParser.Parse<testdata>(teststr);
       testdata dataret = JsonUtility.FromJson<testdata>(str);

       Util.Log(str, true, false, "<color=#ffffff>");

	}
	
	// Update is called once per frame
	void Update () {
	}
}
