/*
 * Registers a new user named by a fresh GUID, and only when that registration callback fires
 * builds a StoreService with the same username and password and runs the store requests. The store
 * field is set in StartStoreTest before any test method reads it, so the store tests depend on
 * that order. Each request answers through a delegate, and the test writes the response to the
 * Unity console as JSON.
 */
using UnityEngine;
using Frag.Services;
using System;
using Frag.Services.internals;
using Newtonsoft.Json.Linq;
using Frag.Services.UserManagement;
using Frag.Services.external;
using Frag.Services.store;
public class StoreServiceTest : MonoBehaviour {

	/// <summary>
	/// Passed to both the user management and the store service constructors, so both services use
	/// the same protocol object.
	/// </summary>
	private Protocol httpProtocol;
	/// <summary>
	/// Assigned only in StartStoreTest; every test method dereferences it, so they must run after
	/// that assignment.
	/// </summary>
	private StoreService store;
	private string DEFAULT_API_KEY = "YOUR_API_KEY";
	private int DEFAULT_AP_ID = 1;
	
	void Start () {

		// The user must exist before the store service can use its credentials, so the store tests
		// start from inside the registration callback and not straight after this call.
		UserManagementService userManagement  = new UserManagementService (DEFAULT_API_KEY,DEFAULT_AP_ID,httpProtocol);;
		// A GUID username makes each run create a distinct account, so repeated runs do not
		// collide with a user that already exists. The email address is built from the same GUID.
		string randomUser = Guid.NewGuid().ToString();
		userManagement.RegisterUser (randomUser, "YOUR_TEST_PASSWORD", randomUser + "@gmail.com", delegate(RegisterUserResponse response) {
			Debug.Log("RegisterUser Response"+FGJson.ToJson(response));
			// The callback does not check the response, so the store tests start whether or not
			// registration succeeded.
			StartStoreTest(randomUser,"YOUR_TEST_PASSWORD");
			
			});
	
	}
	/// <summary>
	/// Binds the store service to the account just registered, then fires both requests one after
	/// the other. Nothing here waits for the first response, so their log lines can appear in
	/// either order.
	/// </summary>
	private void StartStoreTest(string username,string password){
		
		store = new StoreService(DEFAULT_API_KEY,DEFAULT_AP_ID,username,password,httpProtocol);
		TestGetStoreItems ();
		TestVerifyITunesPurchase ();
	}

	private void TestGetStoreItems(){
		store.GetStoreItems (delegate(StoreServiceResponse response) {
			Debug.Log("TestGetStoreItems Response"+FGJson.ToJson(response));
		});
	}
	/// <summary>
	/// Passes strings labelled as invalid, so the logged response shows how the service answers a
	/// Google Play purchase it cannot verify. Unlike the iTunes check, this call also needs a
	/// signature and a product id.
	/// </summary>
	private void TestVerifyPlayPurchase(){
		
		string purchaseData = "someinvalid data";
		string signedata = "some invalid data";
		string productId = "1";
		store.VerifyGooglePlayPurchase (purchaseData, signedata, productId, delegate(StoreServiceResponse response) {
			Debug.Log("TestVerifyPlayPurchase Response"+FGJson.ToJson(response));
		});
	}
	private void TestVerifyITunesPurchase(){
		
		// A fixed encoded receipt, handed over as purchase data without any change.
		string purchaseData = "ewoJInNpZ25hdHVyZSIgPSAiQXNLaHpJY2luVnorV1RMVWRSd2VuOEJwVVFZOXFvWFhibUNMZUFPcEtwejJrQm51dEhRY2gvK1hSL2ZxeEdQL2Fvem9ncEkraWtXZm9oNlRiSmdNNDR6S2I3cHhUM0ovL3lCbEJHUHdJUkQyMjlSNlB2TWoxZGp5RVBqc2NFUjkrOVlyUnJpMDZpZEtNMjR2TjBSSzAzL1hiS0dMYnhaS3kzTG8xaGRqV21ldEFBQURWekNDQTFNd2dnSTdvQU1DQVFJQ0NCdXA0K1BBaG0vTE1BMEdDU3FHU0liM0RRRUJCUVVBTUg4eEN6QUpCZ05WQkFZVEFsVlRNUk13RVFZRFZRUUtEQXBCY0hCc1pTQkpibU11TVNZd0pBWURWUVFMREIxQmNIQnNaU0JEWlhKMGFXWnBZMkYwYVc5dUlFRjFkR2h2Y21sMGVURXpNREVHQTFVRUF3d3FRWEJ3YkdVZ2FWUjFibVZ6SUZOMGIzSmxJRU5sY25ScFptbGpZWFJwYjI0Z1FYVjBhRzl5YVhSNU1CNFhEVEUwTURZd056QXdNREl5TVZvWERURTJNRFV4T0RFNE16RXpNRm93WkRFak1DRUdBMVVFQXd3YVVIVnlZMmhoYzJWU1pXTmxhWEIwUTJWeWRHbG1hV05oZEdVeEd6QVpCZ05WQkFzTUVrRndjR3hsSUdsVWRXNWxjeUJUZEc5eVpURVRNQkVHQTFVRUNnd0tRWEJ3YkdVZ1NXNWpMakVMTUFrR0ExVUVCaE1DVlZNd2daOHdEUVlKS29aSWh2Y05BUUVCQlFBRGdZMEFNSUdKQW9HQkFNbVRFdUxnamltTHdSSnh5MW9FZjBlc1VORFZFSWU2d0Rzbm5hbDE0aE5CdDF2MTk1WDZuOTNZTzdnaTNvclBTdXg5RDU1NFNrTXArU2F5Zzg0bFRjMzYyVXRtWUxwV25iMzRucXlHeDlLQlZUeTVPR1Y0bGpFMU93QytvVG5STStRTFJDbWVOeE1iUFpoUzQ3VCtlWnRERWhWQjl1c2szK0pNMkNvZ2Z3bzdBZ01CQUFHamNqQndNQjBHQTFVZERnUVdCQlNKYUVlTnVxOURmNlpmTjY4RmUrSTJ1MjJzc0RBTUJnTlZIUk1CQWY4RUFqQUFNQjhHQTFVZEl3UVlNQmFBRkRZZDZPS2RndElCR0xVeWF3N1hRd3VSV0VNNk1BNEdBMVVkRHdFQi93UUVBd0lIZ0RBUUJnb3Foa2lHOTJOa0JnVUJCQUlGQURBTkJna3Foa2lHOXcwQkFRVUZBQU9DQVFFQWVhSlYyVTUxcnhmY3FBQWU1QzIvZkVXOEtVbDRpTzRsTXV0YTdONlh6UDFwWkl6MU5ra0N0SUl3ZXlOajVVUllISytIalJLU1U5UkxndU5sMG5rZnhxT2JpTWNrd1J1ZEtTcTY5Tkluclp5Q0Q2NlI0Szc3bmI5bE1UQUJTU1lsc0t0OG9OdGxoZ1IvMWtqU1NSUWNIa3RzRGNTaVFHS01ka1NscDRBeVhmN3ZuSFBCZTR5Q3dZVjJQcFNOMDRrYm9pSjNwQmx4c0d3Vi9abEwyNk0ydWVZSEtZQ3VYaGRxRnd4VmdtNTJoM29lSk9PdC92WTRFY1FxN2VxSG02bTAzWjliN1BSellNMktHWEhEbU9Nazd2RHBlTVZsTERQU0dZejErVTNzRHhKemViU3BiYUptVDdpbXpVS2ZnZ0VZN3h4ZjRjemZIMHlqNXdOelNHVE92UT09IjsKCSJwdXJjaGFzZS1pbmZvIiA9ICJld29KSW05eWFXZHBibUZzTFhCMWNtTm9ZWE5sTFdSaGRHVXRjSE4wSWlBOUlDSXlNREUwTFRBNUxUQTRJREF6T2pNeU9qRXhJRUZ0WlhKcFkyRXZURzl6WDBGdVoyVnNaWE1pT3dvSkluVnVhWEYxWlMxcFpHVnVkR2xtYVdWeUlpQTlJQ0kzTkRRek5UTTRPVEF5T0RRNE5qbG1aVEUxTlRnMk9HUm1aR0UyWXpJelpqUXhabVJsTkdWaElqc0tDU0p2Y21sbmFXNWhiQzEwY21GdWMyRmpkR2x2YmkxcFpDSWdQU0FpTVRBd01EQXdNREV5TWpnMU5Ea3dOQ0k3Q2draVluWnljeUlnUFNBaU1TNHdJanNLQ1NKMGNtRnVjMkZqZEdsdmJpMXBaQ0lnUFNBaU1UQXdNREF3TURFeU1qZzFORGt3TkNJN0Nna2ljWFZoYm5ScGRIa2lJRDBnSWpFaU93b0pJbTl5YVdkcGJtRnNMWEIxY21Ob1lYTmxMV1JoZEdVdGJYTWlJRDBnSWpFME1UQXhOekl6TXpFd01UVWlPd29KSW5WdWFYRjFaUzEyWlc1a2IzSXRhV1JsYm5ScFptbGxjaUlnUFNBaU16TkJNa1JFUkVJdFFVRTVReTAwTkRjekxVSkROakF0UmpnMU5ETXhRakF6TlVNM0lqc0tDU0p3Y205a2RXTjBMV2xrSWlBOUlDSmpiMjB1Wkc1aGFYTnNZVzVrTGtST1FWOUpjMnhoYm1RdVEyaGxjM1JQWmtOeWVYTjBZV3h6SWpzS0NTSnBkR1Z0TFdsa0lpQTlJQ0k1TVRBME9UQXpNVElpT3dvSkltSnBaQ0lnUFNBaVkyOXRMbVJ1WVdsemJHRnVaQzVFVGtFdFNYTnNZVzVrSWpzS0NTSndkWEpqYUdGelpTMWtZWFJsTFcxeklpQTlJQ0l4TkRFd01UY3lNek14TURFMUlqc0tDU0p3ZFhKamFHRnpaUzFrWVhSbElpQTlJQ0l5TURFMExUQTVMVEE0SURFd09qTXlPakV4SUVWMFl5OUhUVlFpT3dvSkluQjFjbU5vWVhObExXUmhkR1V0Y0hOMElpQTlJQ0l5TURFMExUQTVMVEE0SURBek9qTXlPakV4SUVGdFpYSnBZMkV2VEc5elgwRnVaMlZzWlhNaU93b0pJbTl5YVdkcGJtRnNMWEIxY21Ob1lYTmxMV1JoZEdVaUlEMGdJakl3TVRRdE1Ea3RNRGdnTVRBNk16STZNVEVnUlhSakwwZE5WQ0k3Q24wPSI7CgkiZW52aXJvbm1lbnQiID0gIlNhbmRib3giOwoJInBvZCIgPSAiMTAwIjsKCSJzaWduaW5nLXN0YXR1cyIgPSAiMCI7Cn0=";
		
		// Only the receipt string is sent, with no signature or product id.
		store.VerifyITunesPurchase (purchaseData, delegate(StoreServiceResponse response) {
			Debug.Log("TestVerifyITunesPurchase Response"+FGJson.ToJson(response));
		});
	}
}
