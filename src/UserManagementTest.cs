/*
 * Drives the user management service against live requests. Start creates the shared service and
 * then calls a series of tests back to back. Each test registers its own GUID-named user and,
 * inside the registration callback, makes one or more account calls with the same credentials. The
 * result is logged as JSON. Because every test uses a separate account and nothing waits between
 * them, the tests are independent and their log lines can appear in any order.
 */
using UnityEngine;
using Frag.Services;
using System;
using Frag.Services.internals;
using Newtonsoft.Json.Linq;
using Frag.Services.UserManagement;
using Frag.Services.external;
public class UserManagementTest : MonoBehaviour {

	/// <summary>
	/// Handed to the service constructor in Start.
	/// </summary>
	private Protocol httpProtocol;
	/// <summary>
	/// Assigned in Start before any test runs. Every test method reads it, including from inside
	/// nested callbacks.
	/// </summary>
	private UserManagementService userManagement;
	private string DEFAULT_API_KEY = "YOUR_API_KEY";

	private int DEFAULT_AP_ID = 101;
	/// <summary>
	/// Tokens used by the social login and account linking tests.
	/// </summary>
	private string googleToken = "YOUR_GOOGLE_ACCESS_TOKEN";
	private string fbToken="YOUR_FACEBOOK_ACCESS_TOKEN";
	
	void Start () {
		userManagement = new UserManagementService (DEFAULT_API_KEY, DEFAULT_AP_ID, httpProtocol);
		TestRegisterUser ();
		TestLoginUser ();
		TestGetAccountInfo ();
		TestSaveUserData ();
		TestGetUserData ();
		TestInitUserWithDefaultData ();
		TestGetAppDefaultData ();
		TestGetAppMetaData ();

	}
	private void TestRegisterUser(){
		string randomUser = Guid.NewGuid().ToString();
		userManagement.RegisterUser (randomUser, "YOUR_TEST_PASSWORD", randomUser + "@gmail.com", delegate(RegisterUserResponse response) {
			Debug.Log("RegisterUser Response"+FGJson.ToJson(response));
		});
	}
	/// <summary>
	/// The login call is nested in the registration callback so that it runs only after the account
	/// has been created.
	/// </summary>
	private void TestLoginUser(){
		string randomUser = Guid.NewGuid().ToString();
		userManagement.RegisterUser (randomUser, "YOUR_TEST_PASSWORD", randomUser + "@gmail.com", delegate(RegisterUserResponse response) {
			userManagement.LoginUser(randomUser,"YOUR_TEST_PASSWORD",delegate(LoginUserResponse response2) {
				Debug.Log("LoginUser Response: "+FGJson.ToJson(response2));
			});
		});
	}
	private void TestGetAccountInfo(){
		string randomUser = Guid.NewGuid().ToString();
		userManagement.RegisterUser (randomUser, "YOUR_TEST_PASSWORD", randomUser + "@gmail.com", delegate(RegisterUserResponse response) {
			userManagement.GetAccountInfo(randomUser,"YOUR_TEST_PASSWORD",delegate(AccountInfoResponse response2) {
				Debug.Log("GetAccountInfo Response"+FGJson.ToJson(response2));
			});
		});
	}
	/// <summary>
	/// The JObject holds two strings and one integer. The closure captures it and sends it as the
	/// new user's stored data once registration returns.
	/// </summary>
	private void TestSaveUserData(){
		
		JObject data = new JObject();
		data.Add("game","ganja");
		data.Add("player","tester");
		data.Add("wins",10);
		string randomUser = Guid.NewGuid().ToString();
		userManagement.RegisterUser (randomUser, "YOUR_TEST_PASSWORD", randomUser + "@gmail.com", delegate(RegisterUserResponse response) {
			userManagement.SaveUserData(randomUser,"YOUR_TEST_PASSWORD",data,delegate(UserManagementResponse response2) {
				Debug.Log("SaveUserData Response"+FGJson.ToJson(response2));
			});
		});
	}
	/// <summary>
	/// Chains register, save and get, each step in the previous callback, so the read happens after
	/// the save it should reflect.
	/// </summary>
	private void TestGetUserData(){
		JObject data = new JObject();
		data.Add("game","ganja");
		data.Add("player","tester");
		data.Add("wins",10);
		string randomUser = Guid.NewGuid().ToString();
		userManagement.RegisterUser (randomUser, "YOUR_TEST_PASSWORD", randomUser + "@gmail.com", delegate(RegisterUserResponse response) {
			userManagement.SaveUserData(randomUser,"YOUR_TEST_PASSWORD",data,delegate(UserManagementResponse response2) {
				userManagement.GetUserData(randomUser,"YOUR_TEST_PASSWORD",delegate(UserDataResponse response3) {
					// Logs the UserID from the outer registration response next to the fetched
					// data. The closure keeps all three responses in scope.
					Debug.Log("GetUserData Response "+response.UserID+"----"+FGJson.ToJson(response3));
				});
			});
		});

		
	}

	/// <summary>
	/// Social login takes the API key, app id and a provider token, not a username and password, so
	/// no prior registration is needed.
	/// </summary>
	private void TestFbLogin(){
		userManagement.LoginWithFacebookAccount (DEFAULT_API_KEY, DEFAULT_AP_ID, fbToken, delegate(SocialLoginResponse response) {
			Debug.Log("FbLogin Response"+FGJson.ToJson(response));
		});
	}
	
	private void TestGoogleLogin(){		
		userManagement.LoginWithGoogleAccount (DEFAULT_API_KEY, DEFAULT_AP_ID, googleToken, delegate(SocialLoginResponse response) {
			Debug.Log("GoogleLogin Response"+FGJson.ToJson(response));
		});
	}

	/// <summary>
	/// Linking needs the credentials of an existing account plus the provider token, so it runs
	/// inside the registration callback. The result comes back as account info.
	/// </summary>
	private void TestLinkFacebookAccount(){
		string randomUser = Guid.NewGuid().ToString();
		userManagement.RegisterUser (randomUser, "YOUR_TEST_PASSWORD", randomUser + "@gmail.com", delegate(RegisterUserResponse response) {
			userManagement.LinkFacebookAccount (randomUser, "YOUR_TEST_PASSWORD", fbToken, delegate(AccountInfoResponse response2) {
				Debug.Log("FacebookAccount Response"+FGJson.ToJson(response2));
			});
		});
	}
	
	private void TestLinkGoogleAccount(){
		string randomUser = Guid.NewGuid().ToString();
		userManagement.RegisterUser (randomUser, "YOUR_TEST_PASSWORD", randomUser + "@gmail.com", delegate(RegisterUserResponse response) {
			userManagement.LinkGoogleAccount (randomUser, "YOUR_TEST_PASSWORD", googleToken, delegate(AccountInfoResponse response2) {
				Debug.Log("GoogleAccount Response"+FGJson.ToJson(response2));
			});
		});
	}
	/// <summary>
	/// Only the response's Data part is logged, not the whole response.
	/// </summary>
	private void TestInitUserWithDefaultData(){
		
		string randomUser = Guid.NewGuid().ToString();
		userManagement.RegisterUser (randomUser, "YOUR_TEST_PASSWORD", randomUser + "@gmail.com", delegate(RegisterUserResponse response) {
			userManagement.InitUserWithDefaultData (randomUser, "YOUR_TEST_PASSWORD",delegate(InitUserWithDefaultDataResponse response2) {
				Debug.Log("InitUserWithDefaultData Response"+FGJson.ToJson(response2.Data));
			});
		});
	}
	
	private void TestGetAppDefaultData(){
		
		string randomUser = Guid.NewGuid().ToString();
		userManagement.RegisterUser (randomUser, "YOUR_TEST_PASSWORD", randomUser + "@gmail.com", delegate(RegisterUserResponse response) {
			userManagement.GetAppDefaultData (randomUser, "YOUR_TEST_PASSWORD",delegate(DefaultDataResponse response2) {
				Debug.Log("GetAppDefaultData Response"+FGJson.ToJson(response2.Data));
			});
		});
	}
	
	private void TestGetAppMetaData(){
		
		string randomUser = Guid.NewGuid().ToString();
		userManagement.RegisterUser (randomUser, "YOUR_TEST_PASSWORD", randomUser + "@gmail.com", delegate(RegisterUserResponse response) {
			// Besides the credentials, GetAppMetaData takes a float argument, here 1.0f. As above,
			// only the Data part of the response is logged.
			userManagement.GetAppMetaData(randomUser, "YOUR_TEST_PASSWORD",1.0f,delegate(MetaDataResponse response2) {
				Debug.Log("GetAppMetaData Response"+FGJson.ToJson(response2.Data));
			});
		});
	}
}
