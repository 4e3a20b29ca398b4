/*
 * Builds a localized local notification from a notification type, an optional related type and a
 * fire date, and schedules it with the native plugin service as soon as it is constructed. The
 * constructor resolves the text first, then Register creates the cross-platform notification and
 * keeps it, so Cancel can later look up its ID.
 */
using System;
using System.Linq;
using static Notifications;
using SmartLocalization;
using VoxelBusters.NativePlugins;

public class Notification {
	private NOTIF_TYPE _id;
	private Type _obj;
	private string _description;
	private DateTime _fireDate;
	private CrossPlatformNotification _notification;
	public Type obj { get { return _obj; } }
	public DateTime fireDate { get { return _fireDate; } }

	public Notification( NOTIF_TYPE id , Type obj , DateTime firedate )
	{
		this._id = id;
		this._obj = obj;
		this._fireDate = firedate;
		// The description must exist before Register runs, because it becomes the alert body.
		_description = GetDescription();
		Register();
	}

	public void Cancel()
	{
		NPBinding.NotificationService.CancelLocalNotification( _notification.GetNotificationID() );
	}

	public void Register()
	{
		_notification = new CrossPlatformNotification() {
			FireDate = _fireDate,
			AlertBody = _description,
			SoundName = "default",
			iOSProperties = new CrossPlatformNotification.iOSSpecificProperties() ,
			AndroidProperties = new CrossPlatformNotification.AndroidSpecificProperties() {
				ContentTitle = GameController.GetAppName() ,
				LargeIcon = "notification_big.png"
			}
		};
		NPBinding.NotificationService.ScheduleLocalNotification( _notification );
	}
	
	public override string ToString ()
	{
		return string.Format ("Type: {0}, obj: {1}, fireDate: {2}, desc: {3}", _id.ToString() , obj , fireDate.ToLongDateString() + " " + fireDate.ToLongTimeString() , _description );
	}

	private string GetDescription()
	{
		// The key is "Notifications." plus the enum name, for example "Notifications.PETS".
		var txt = LanguageManager.Instance.GetTextValue( string.Format("Notifications.{0}" , _id.ToString() ) );
		// The placeholder is filled only when the text contains "{0}" and a related type was
		// given; otherwise the text is returned unchanged.
		if( txt.Contains( "{0}" ) && _obj != null ) {
			string objName = string.Empty;
			if( _id == NOTIF_TYPE.PETS ) {
				// Takes the first animal whose runtime type is assignable from _obj, and names
				// that pet's upcoming issue.
				var pet = (Pet) GameController.animals.Where( a => a.GetType().IsAssignableFrom( _obj ) ).FirstOrDefault();
				if (pet != null) {
					var issue = pet.GetUpcomingIssue();
					objName = Utils.FirstCharToLower( LanguageManager.Instance.GetTextValue( "Pet." + issue.value1.ToString() ) );
				}
			} else {
				string txtPrefix = string.Empty;
				// Product types use the "Product." key prefix and buildings use "Building."; any
				// other type is looked up by its bare name.
				if( typeof( EssentialProduct ).IsAssignableFrom( _obj ) || typeof( AnimalProduct ).IsAssignableFrom( _obj ) || typeof( Producable ).IsAssignableFrom( _obj ) ) {
					txtPrefix = "Product.";
				} else if( typeof( Building ).IsAssignableFrom( _obj ) ) {
					txtPrefix = "Building.";
				}
				objName = LanguageManager.Instance.GetTextValue( txtPrefix + _obj.ToString() );
			}
			txt = txt.Replace( "{0}" , objName );
		}
		
		return txt;
	}
}
