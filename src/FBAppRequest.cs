/*
 * Models gifts and requests sent between friends and converts them to and from stored forms. Three
 * parsers build them from a dictionary response, from an ampersand-separated string of ids, or
 * from a SimpleJSON node, and each picks MeatGift or MeatRequest from a type marker.
 * FBRequestListXML holds a list of them. Load reads that list back with XmlSerializer, and Save
 * writes the same attribute names by hand through XmlHelper.
 */
using System;
using System.Collections
.Generic;using
System.Collections;using System.Xml.Serialization;using System.IO;using SimpleJSON;
using UnityEngine;
using dataContainer = System.Collections.IDictionary;

public abstract class FBAppRequest{[XmlAttribute("type")]
public abstract string TypeName{get;}[XmlAttribute("id")]public string Id{get;
set;}[XmlAttribute("message")]public string Message{get;set;}[XmlAttribute(
"data")]public string Data{get;
set;}[XmlAttribute("recipientName")]public string RecipientName{get;
set;}[XmlAttribute("recipientId")]public string RecipientId{get;set;}[
XmlAttribute("senderName")]public string SenderName{get;set;}[XmlAttribute(
"senderId")]public string SenderId{get;
set;}[XmlAttribute("createdAt")]public DateTime CreatedAt{get;set;}[
XmlAttribute("displayName")]public abstract string DisplayMessage{get;}
/// <summary>
/// The optional "data" string names the type: "gift" gives a MeatGift, and any other value, or no
/// "data" at all, gives a MeatRequest. So {"data":"bonus"} still becomes a request. When
/// "created_time" does not parse, CreatedAt falls back to the current local time. Data keeps the
/// string: MergeRequests merges only requests of one sender with equal Data.
/// </summary>
public static FBAppRequest FromDictionary(dataContainer json){FBAppRequest appRequest=null;
string dataType=null;if(json.Contains("data")){Debug.Log(
"request data ok");dataType=((IDictionary<string,object>)json)["data"]as string;}string mainType=null;if(
dataType!=null){mainType=dataType;}else{mainType="request";}if(mainType==
"gift"){appRequest=new MeatGift();}else{
appRequest=new MeatRequest();}appRequest.Data=dataType;appRequest.Id =(string)json["id"];appRequest.
Message=(string)json["message"];IDictionary<string,object>to=null;IDictionary<string,object>from=
null;if(json.Contains("to")){to=((IDictionary<string,object>)json)["to"]as IDictionary<string,object>;}if(json.Contains(
"from")){from=((IDictionary<string,object>)json)["from"]as IDictionary<string,object>;}if(to!=null){appRequest.
RecipientId=(string)to["id"];appRequest.RecipientName=(string)to["name"];}if(
from!=null){appRequest.SenderId=(string)from["id"];appRequest.SenderName=(
string)from["name"];}DateTime time;bool success=DateTime.TryParse((string)json[
"created_time"],out time);if(success){appRequest.CreatedAt=time;
}else{appRequest.CreatedAt=DateTime.Now;}return appRequest;}public static
 List<FBAppRequest>ListFromURLResponse<T>(string response)where T:FBAppRequest
,new(){string[]tokens=response.Split(new string[]{"&"},StringSplitOptions.RemoveEmptyEntries
);List<FBAppRequest>result=new List<FBAppRequest>();if(tokens.Length<2){
// With fewer than two tokens the list is empty. Otherwise the last token is dropped, and each
// remaining "key=value" token yields one T whose Id and RecipientId are both the value. For
// example, "a=1&b=2&c=3" gives ids 1 and 2. A token without exactly one "=" is skipped, and the
// name comes from the picture cache, or "someone" if the id is unknown.
return result;}Array.Resize(ref tokens,tokens.Length-1);Array.ForEach(tokens,(
System.Action<string>)(token=>{var keyValue=token.Split(new string[]{"="},
StringSplitOptions.None);if(keyValue.Length==2){var appRequestID=keyValue[1];
var request=(FBAppRequest)Activator.CreateInstance<T>();request.RecipientId=
appRequestID;request.Id=appRequestID;request.RecipientName=
FacebookPictureCache.Instance.GetFriendName(appRequestID);result.Add(request);
}}));return result;}public static FBAppRequest FromJSONNode(JSONNode json){
// Unlike FromDictionary, here "data" holds a nested JSON string whose "type" field chooses the
// class. Empty data, or a type other than "gift" or "request", returns null instead of defaulting
// to a request.
FBAppRequest appRequest=null;var dataJSON=json["data"].Value;
if(string.IsNullOrEmpty(dataJSON)){return null;}var dataNode=JSON.Parse(
dataJSON);var appRequestType=dataNode["type"].Value;if(appRequestType==null){
return null;}
if(appRequestType=="gift"){appRequest=new MeatGift();}
else if(appRequestType=="request"){appRequest=new MeatRequest();
}else{return null;}appRequest.Id=json["id"].Value;appRequest.Message=json["message"].Value;
// The raw data string is kept so that Save can write it out again.
appRequest.Data=json["data"].Value;JSONNode to=json["to"];JSONNode from=json[
"from"];if(to!=null){appRequest.RecipientId=to["id"].Value;appRequest.
RecipientName=to["name"].Value;}if(from!=null){appRequest.SenderId=from["id"]
.Value;appRequest.SenderName=from["name"].Value;}DateTime time;bool success=
DateTime.TryParse(json["created_time"].Value,out time);if(success){
appRequest.CreatedAt=time;}else{appRequest.CreatedAt=DateTime.Now;}return
 appRequest;}public static List<FBAppRequest>ListFromGraphResponse(object obj){
// Expects a dictionary whose "data" entry is a list of request dictionaries. Each one goes through
// FromDictionary, and the result keeps the response order.
Debug.Log(obj.ToString());List<FBAppRequest>result=new List<FBAppRequest>();
dataContainer res=obj as dataContainer;IList data=res["data"]as IList;foreach(
object o in data){dataContainer dict=o as dataContainer;FBAppRequest req=
FBAppRequest.FromDictionary(dict);result.Add(req);}return result;}public
 override string ToString(){return"FBAppRequest from "+this.SenderName+
" to "+this.RecipientName;}}[XmlRoot("SavedAppRequests")]
public class FBRequestListXML{[XmlArray("SendBackRequests")]public List<
FBAppRequest>SendBackRequests=new List<FBAppRequest>();
 /// <summary>
 /// XmlSerializer needs a public parameterless constructor to create the root object.
 /// </summary>
 public FBRequestListXML(){}
 /// <summary>
 /// A missing file gives an empty list rather than null. A failed or empty deserialization is
 /// logged and returns null, so callers must handle both outcomes.
 /// </summary>
 public static FBRequestListXML Load(string path){bool error=false;if(!File.Exists(path)){
return new FBRequestListXML();}FBRequestListXML requests=null;
// The list is typed as the abstract base, so the two concrete classes must be passed as known
// types for the serializer to build them.
if(!error){System.IO.StreamReader reader=new System.IO.StreamReader(path);Type[]types=new Type[]{typeof(MeatGift),typeof(MeatRequest)};
XmlSerializer serializer=new XmlSerializer(typeof(FBRequestListXML),types);
try{requests=(FBRequestListXML)serializer.Deserialize(reader);}
catch(Exception e){error=true;Debug.LogError(e.ToString());}finally{reader.Close();}
if(requests==null){error=true;
Debug.LogError( "Could not deserialize saved requests!");}}return requests;}

/// <summary>
/// A null list writes nothing and leaves any existing file untouched. An empty list still writes
/// the root and an empty SendBackRequests element. Each request names its class in xsi:type, which
/// Load needs to build it, and CreatedAt is written in the xsd:dateTime form.
/// </summary>
public static void Save(FBRequestListXML requests,string path){if(requests==
null){return;}XmlHelper xmlHelper=new XmlHelper();xmlHelper.OpenElement(
"SavedAppRequests");xmlHelper.AddAttribute("xmlns:xsi","http://www.w3.org/2001/XMLSchema-instance");xmlHelper.OpenElement("SendBackRequests");
if(requests.SendBackRequests!=null&&requests.SendBackRequests.Count>0){
 foreach(FBAppRequest req in requests.SendBackRequests){xmlHelper.CreateElement("FBAppRequest",null,"xsi:type",req.GetType().Name,"type",req.TypeName,"id",
req.Id,"message",req.Message,"data",req.Data,"recipientName",req.RecipientName,"recipientId",req.RecipientId,"senderName",req.SenderName,"senderId",req.SenderId,
"createdAt",System.Xml.XmlConvert.ToString(req.CreatedAt,System.Xml.XmlDateTimeSerializationMode.RoundtripKind),"displayName",req.DisplayMessage);}}
 // Closes SendBackRequests and then the root before the text is taken, and overwrites the file as
 // a whole.
 xmlHelper.CloseElement();xmlHelper.CloseElement();File.WriteAllText(path,xmlHelper.GetXmlCode());
}
}
