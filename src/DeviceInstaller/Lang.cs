namespace DeviceInstaller {
    /// <summary>
    /// Strongly-typed string resources.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class Lang {
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        private static System.Resources.ResourceManager resourceMan;
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        private static System.Globalization.CultureInfo resourceCulture;

        internal Lang() {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("DeviceInstaller.Lang", typeof(Lang).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string Bool_False { get { return ResourceManager.GetString("Bool.False", resourceCulture); } }
        internal static string Bool_True { get { return ResourceManager.GetString("Bool.True", resourceCulture); } }
        internal static string Button_Close { get { return ResourceManager.GetString("Button.Close", resourceCulture); } }
        internal static string Button_Connect { get { return ResourceManager.GetString("Button.Connect", resourceCulture); } }
        internal static string Button_Disconnect { get { return ResourceManager.GetString("Button.Disconnect", resourceCulture); } }
        internal static string Button_Finish { get { return ResourceManager.GetString("Button.Finish", resourceCulture); } }
        internal static string Button_Next { get { return ResourceManager.GetString("Button.Next", resourceCulture); } }
        internal static string Caption_AddDeviceFail { get { return ResourceManager.GetString("Caption.AddDeviceFail", resourceCulture); } }
        internal static string Caption_Auto_IP { get { return ResourceManager.GetString("Caption.Auto-IP", resourceCulture); } }
        internal static string Caption_BadFileFormat { get { return ResourceManager.GetString("Caption.BadFileFormat", resourceCulture); } }
        internal static string Caption_BusyWarning { get { return ResourceManager.GetString("Caption.BusyWarning", resourceCulture); } }
        internal static string Caption_CommunicationError { get { return ResourceManager.GetString("Caption.CommunicationError", resourceCulture); } }
        internal static string Caption_Error { get { return ResourceManager.GetString("Caption.Error", resourceCulture); } }
        internal static string Caption_EvolutionSerialRecovery { get { return ResourceManager.GetString("Caption.EvolutionSerialRecovery", resourceCulture); } }
        internal static string Caption_HelpFileNotFound { get { return ResourceManager.GetString("Caption.HelpFileNotFound", resourceCulture); } }
        internal static string Caption_ImportWarning { get { return ResourceManager.GetString("Caption.ImportWarning", resourceCulture); } }
        internal static string Caption_InUseError { get { return ResourceManager.GetString("Caption.InUseError", resourceCulture); } }
        internal static string Caption_LogFileNotFound { get { return ResourceManager.GetString("Caption.LogFileNotFound", resourceCulture); } }
        internal static string Caption_MultiAdapters { get { return ResourceManager.GetString("Caption.MultiAdapters", resourceCulture); } }
        internal static string Caption_NoDevicesFound { get { return ResourceManager.GetString("Caption.NoDevicesFound", resourceCulture); } }
        internal static string Caption_NoNetwork { get { return ResourceManager.GetString("Caption.NoNetwork", resourceCulture); } }
        internal static string Caption_NoTasksPending { get { return ResourceManager.GetString("Caption.NoTasksPending", resourceCulture); } }
        internal static string Caption_OutstandingTasks { get { return ResourceManager.GetString("Caption.OutstandingTasks", resourceCulture); } }
        internal static string Caption_PrintError { get { return ResourceManager.GetString("Caption.PrintError", resourceCulture); } }
        internal static string Caption_ProductInfoBaseChange { get { return ResourceManager.GetString("Caption.ProductInfoBaseChange", resourceCulture); } }
        internal static string Caption_RecoverySuccessful { get { return ResourceManager.GetString("Caption.RecoverySuccessful", resourceCulture); } }
        internal static string Caption_RedDevices { get { return ResourceManager.GetString("Caption.RedDevices", resourceCulture); } }
        internal static string Caption_ReleaseNotesNotFound { get { return ResourceManager.GetString("Caption.ReleaseNotesNotFound", resourceCulture); } }
        internal static string Caption_ToReset { get { return ResourceManager.GetString("Caption.ToReset", resourceCulture); } }
        internal static string Caption_UncommittedItems { get { return ResourceManager.GetString("Caption.UncommittedItems", resourceCulture); } }
        internal static string Caption_Warning { get { return ResourceManager.GetString("Caption.Warning", resourceCulture); } }
        internal static string Description_EmailAddress { get { return ResourceManager.GetString("Description.EmailAddress", resourceCulture); } }
        internal static string Details_AutoIP { get { return ResourceManager.GetString("Details.AutoIP", resourceCulture); } }
        internal static string Details_Bootp { get { return ResourceManager.GetString("Details.Bootp", resourceCulture); } }
        internal static string Details_Comments { get { return ResourceManager.GetString("Details.Comments", resourceCulture); } }
        internal static string Details_CompanyName { get { return ResourceManager.GetString("Details.CompanyName", resourceCulture); } }
        internal static string Details_ConfigErrorProperty { get { return ResourceManager.GetString("Details.ConfigErrorProperty", resourceCulture); } }
        internal static string Details_ConfigErrorValue { get { return ResourceManager.GetString("Details.ConfigErrorValue", resourceCulture); } }
        internal static string Details_DeviceFamily { get { return ResourceManager.GetString("Details.DeviceFamily", resourceCulture); } }
        internal static string Details_Dhcp { get { return ResourceManager.GetString("Details.Dhcp", resourceCulture); } }
        internal static string Details_DynamicIP { get { return ResourceManager.GetString("Details.DynamicIP", resourceCulture); } }
        internal static string Details_ExtFirmwareVersion { get { return ResourceManager.GetString("Details.ExtFirmwareVersion", resourceCulture); } }
        internal static string Details_FirmwareUpgradable { get { return ResourceManager.GetString("Details.FirmwareUpgradable", resourceCulture); } }
        internal static string Details_FirmwareVersion { get { return ResourceManager.GetString("Details.FirmwareVersion", resourceCulture); } }
        internal static string Details_Gateway { get { return ResourceManager.GetString("Details.Gateway", resourceCulture); } }
        internal static string Details_Group { get { return ResourceManager.GetString("Details.Group", resourceCulture); } }
        internal static string Details_HardwareAddress { get { return ResourceManager.GetString("Details.HardwareAddress", resourceCulture); } }
        internal static string Details_ID { get { return ResourceManager.GetString("Details.ID", resourceCulture); } }
        internal static string Details_IPAddress { get { return ResourceManager.GetString("Details.IPAddress", resourceCulture); } }
        internal static string Details_MaxBaudRate { get { return ResourceManager.GetString("Details.MaxBaudRate", resourceCulture); } }
        internal static string Details_Name { get { return ResourceManager.GetString("Details.Name", resourceCulture); } }
        internal static string Details_NumCobParts { get { return ResourceManager.GetString("Details.NumCobParts", resourceCulture); } }
        internal static string Details_NumPorts { get { return ResourceManager.GetString("Details.NumPorts", resourceCulture); } }
        internal static string Details_OnlineStatus { get { return ResourceManager.GetString("Details.OnlineStatus", resourceCulture); } }
        internal static string Details_Rarp { get { return ResourceManager.GetString("Details.Rarp", resourceCulture); } }
        internal static string Details_SubnetMask { get { return ResourceManager.GetString("Details.SubnetMask", resourceCulture); } }
        internal static string Details_Sup230K { get { return ResourceManager.GetString("Details.Sup230K", resourceCulture); } }
        internal static string Details_Sup485 { get { return ResourceManager.GetString("Details.Sup485", resourceCulture); } }
        internal static string Details_Sup77FESetup { get { return ResourceManager.GetString("Details.Sup77FESetup", resourceCulture); } }
        internal static string Details_Sup920K { get { return ResourceManager.GetString("Details.Sup920K", resourceCulture); } }
        internal static string Details_SupAesControl { get { return ResourceManager.GetString("Details.SupAesControl", resourceCulture); } }
        internal static string Details_SupAesData { get { return ResourceManager.GetString("Details.SupAesData", resourceCulture); } }
        internal static string Details_SupConfigPins { get { return ResourceManager.GetString("Details.SupConfigPins", resourceCulture); } }
        internal static string Details_SupDatagramMode { get { return ResourceManager.GetString("Details.SupDatagramMode", resourceCulture); } }
        internal static string Details_SupDhcpBootp { get { return ResourceManager.GetString("Details.SupDhcpBootp", resourceCulture); } }
        internal static string Details_SupDynamicIP { get { return ResourceManager.GetString("Details.SupDynamicIP", resourceCulture); } }
        internal static string Details_SupEmailTriggers { get { return ResourceManager.GetString("Details.SupEmailTriggers", resourceCulture); } }
        internal static string Details_SupGpio { get { return ResourceManager.GetString("Details.SupGpio", resourceCulture); } }
        internal static string Details_SupHostList { get { return ResourceManager.GetString("Details.SupHostList", resourceCulture); } }
        internal static string Details_SupHttpServer { get { return ResourceManager.GetString("Details.SupHttpServer", resourceCulture); } }
        internal static string Details_SupHttpSetup { get { return ResourceManager.GetString("Details.SupHttpSetup", resourceCulture); } }
        internal static string Details_SupLanBridging { get { return ResourceManager.GetString("Details.SupLanBridging", resourceCulture); } }
        internal static string Details_SupMdmMode { get { return ResourceManager.GetString("Details.SupMdmMode", resourceCulture); } }
        internal static string Details_SupRFC2217 { get { return ResourceManager.GetString("Details.SupRFC2217", resourceCulture); } }
        internal static string Details_SupSetupMon { get { return ResourceManager.GetString("Details.SupSetupMon", resourceCulture); } }
        internal static string Details_SupSetupTelnet { get { return ResourceManager.GetString("Details.SupSetupTelnet", resourceCulture); } }
        internal static string Details_SupSnmp { get { return ResourceManager.GetString("Details.SupSnmp", resourceCulture); } }
        internal static string Details_SupTcpMode { get { return ResourceManager.GetString("Details.SupTcpMode", resourceCulture); } }
        internal static string Details_SupTftp { get { return ResourceManager.GetString("Details.SupTftp", resourceCulture); } }
        internal static string Details_SupWiredEthernet { get { return ResourceManager.GetString("Details.SupWiredEthernet", resourceCulture); } }
        internal static string Details_TcpKeepAlive { get { return ResourceManager.GetString("Details.TcpKeepAlive", resourceCulture); } }
        internal static string Details_TelnetEnabled { get { return ResourceManager.GetString("Details.TelnetEnabled", resourceCulture); } }
        internal static string Details_TelnetPort { get { return ResourceManager.GetString("Details.TelnetPort", resourceCulture); } }
        internal static string Details_Type { get { return ResourceManager.GetString("Details.Type", resourceCulture); } }
        internal static string Details_WebEnabled { get { return ResourceManager.GetString("Details.WebEnabled", resourceCulture); } }
        internal static string Details_WebPort { get { return ResourceManager.GetString("Details.WebPort", resourceCulture); } }
        internal static string Enum_Active { get { return ResourceManager.GetString("Enum.Active", resourceCulture); } }
        internal static string Enum_AutoStart { get { return ResourceManager.GetString("Enum.AutoStart", resourceCulture); } }
        internal static string Enum_Blink { get { return ResourceManager.GetString("Enum.Blink", resourceCulture); } }
        internal static string Enum_CharacterResponse { get { return ResourceManager.GetString("Enum.CharacterResponse", resourceCulture); } }
        internal static string Enum_CtsRts { get { return ResourceManager.GetString("Enum.CtsRts", resourceCulture); } }
        internal static string Enum_Even { get { return ResourceManager.GetString("Enum.Even", resourceCulture); } }
        internal static string Enum_Force_Transmit_12_ms { get { return ResourceManager.GetString("Enum.Force_Transmit_12_ms", resourceCulture); } }
        internal static string Enum_Force_Transmit_250_ms { get { return ResourceManager.GetString("Enum.Force_Transmit_250_ms", resourceCulture); } }
        internal static string Enum_Force_Transmit_5000_ms { get { return ResourceManager.GetString("Enum.Force_Transmit_5000_ms", resourceCulture); } }
        internal static string Enum_Force_Transmit_52_ms { get { return ResourceManager.GetString("Enum.Force_Transmit_52_ms", resourceCulture); } }
        internal static string Enum_FullVerbose { get { return ResourceManager.GetString("Enum.FullVerbose", resourceCulture); } }
        internal static string Enum_High { get { return ResourceManager.GetString("Enum.High", resourceCulture); } }
        internal static string Enum_Inactive { get { return ResourceManager.GetString("Enum.Inactive", resourceCulture); } }
        internal static string Enum_Low { get { return ResourceManager.GetString("Enum.Low", resourceCulture); } }
        internal static string Enum_ManualConnection { get { return ResourceManager.GetString("Enum.ManualConnection", resourceCulture); } }
        internal static string Enum_No { get { return ResourceManager.GetString("Enum.No", resourceCulture); } }
        internal static string Enum_None { get { return ResourceManager.GetString("Enum.None", resourceCulture); } }
        internal static string Enum_Odd { get { return ResourceManager.GetString("Enum.Odd", resourceCulture); } }
        internal static string Enum_Off { get { return ResourceManager.GetString("Enum.Off", resourceCulture); } }
        internal static string Enum_One { get { return ResourceManager.GetString("Enum.One", resourceCulture); } }
        internal static string Enum_Two { get { return ResourceManager.GetString("Enum.Two", resourceCulture); } }
        internal static string Enum_WithActiveDTR { get { return ResourceManager.GetString("Enum.WithActiveDTR", resourceCulture); } }
        internal static string Enum_WithAnyCharacter { get { return ResourceManager.GetString("Enum.WithAnyCharacter", resourceCulture); } }
        internal static string Enum_WithCarriageReturn { get { return ResourceManager.GetString("Enum.WithCarriageReturn", resourceCulture); } }
        internal static string Enum_WithoutEcho { get { return ResourceManager.GetString("Enum.WithoutEcho", resourceCulture); } }
        internal static string Enum_XonXoff { get { return ResourceManager.GetString("Enum.XonXoff", resourceCulture); } }
        internal static string Enum_XonXoffPassCharactersToHost { get { return ResourceManager.GetString("Enum.XonXoffPassCharactersToHost", resourceCulture); } }
        internal static string Enum_Yes { get { return ResourceManager.GetString("Enum.Yes", resourceCulture); } }
        internal static string Error_HWAddrFormat { get { return ResourceManager.GetString("Error.HWAddrFormat", resourceCulture); } }
        internal static string Error_InvalidIP { get { return ResourceManager.GetString("Error.InvalidIP", resourceCulture); } }
        internal static string Error_InvalidUserPassword { get { return ResourceManager.GetString("Error.InvalidUserPassword", resourceCulture); } }
        internal static string Error_NoRecordsSelected { get { return ResourceManager.GetString("Error.NoRecordsSelected", resourceCulture); } }
        internal static string Error_NotSameType { get { return ResourceManager.GetString("Error.NotSameType", resourceCulture); } }
        internal static string Error_NotSetupRecFile { get { return ResourceManager.GetString("Error.NotSetupRecFile", resourceCulture); } }
        internal static string Error_SavingSetupRecords { get { return ResourceManager.GetString("Error.SavingSetupRecords", resourceCulture); } }
        internal static string Exception_CommError { get { return ResourceManager.GetString("Exception.CommError", resourceCulture); } }
        internal static string Exception_ConfigNotReceived { get { return ResourceManager.GetString("Exception.ConfigNotReceived", resourceCulture); } }
        internal static string Exception_InstallEmpty { get { return ResourceManager.GetString("Exception.InstallEmpty", resourceCulture); } }
        internal static string Exception_InvalidSetupRecFile { get { return ResourceManager.GetString("Exception.InvalidSetupRecFile", resourceCulture); } }
        internal static string Exception_NoConfiguration { get { return ResourceManager.GetString("Exception.NoConfiguration", resourceCulture); } }
        internal static string Exception_NoDevice { get { return ResourceManager.GetString("Exception.NoDevice", resourceCulture); } }
        internal static string Exception_NoFiles { get { return ResourceManager.GetString("Exception.NoFiles", resourceCulture); } }
        internal static string Exception_NoFirmwareFile { get { return ResourceManager.GetString("Exception.NoFirmwareFile", resourceCulture); } }
        internal static string Exception_NoFirmwareFileBoth { get { return ResourceManager.GetString("Exception.NoFirmwareFileBoth", resourceCulture); } }
        internal static string Exception_NoFTPObject { get { return ResourceManager.GetString("Exception.NoFTPObject", resourceCulture); } }
        internal static string Exception_NoIntermediateFile { get { return ResourceManager.GetString("Exception.NoIntermediateFile", resourceCulture); } }
        internal static string Exception_NoNetworkInterface { get { return ResourceManager.GetString("Exception.NoNetworkInterface", resourceCulture); } }
        internal static string Exception_NoSetupRecordFile { get { return ResourceManager.GetString("Exception.NoSetupRecordFile", resourceCulture); } }
        internal static string Exception_NoValidAddress { get { return ResourceManager.GetString("Exception.NoValidAddress", resourceCulture); } }
        internal static string Exception_QueryDeviceHung { get { return ResourceManager.GetString("Exception.QueryDeviceHung", resourceCulture); } }
        internal static string Exception_UnableToCreateSocket { get { return ResourceManager.GetString("Exception.UnableToCreateSocket", resourceCulture); } }
        internal static string Exception_UserCancelledUpgrade { get { return ResourceManager.GetString("Exception.UserCancelledUpgrade", resourceCulture); } }
        internal static string Filter_SyvevelFirmware { get { return ResourceManager.GetString("Filter.SyvevelFirmware", resourceCulture); } }
        internal static string Label_CurrentRun { get { return ResourceManager.GetString("Label.CurrentRun", resourceCulture); } }
        internal static string Label_SyvevelFirmware { get { return ResourceManager.GetString("Label.SyvevelFirmware", resourceCulture); } }
        internal static string Label_SyvevelSelectFirmware { get { return ResourceManager.GetString("Label.SyvevelSelectFirmware", resourceCulture); } }
        internal static string Label_ID { get { return ResourceManager.GetString("Label.ID", resourceCulture); } }
        internal static string Label_InstallFailed { get { return ResourceManager.GetString("Label.InstallFailed", resourceCulture); } }
        internal static string Label_InstallSuccess { get { return ResourceManager.GetString("Label.InstallSuccess", resourceCulture); } }
        internal static string Label_NumFailed { get { return ResourceManager.GetString("Label.NumFailed", resourceCulture); } }
        internal static string Label_NumSucceeded { get { return ResourceManager.GetString("Label.NumSucceeded", resourceCulture); } }
        internal static string Label_SetIpInfo { get { return ResourceManager.GetString("Label.SetIpInfo", resourceCulture); } }
        internal static string Label_Version { get { return ResourceManager.GetString("Label.Version", resourceCulture); } }
        internal static string Label_WiPortFirmwareExt { get { return ResourceManager.GetString("Label.WiPortFirmwareExt", resourceCulture); } }
        internal static string Message_AddDeviceFail { get { return ResourceManager.GetString("Message.AddDeviceFail", resourceCulture); } }
        internal static string Message_AssignAutoIP { get { return ResourceManager.GetString("Message.AssignAutoIP", resourceCulture); } }
        internal static string Message_AssignIPSubnet { get { return ResourceManager.GetString("Message.AssignIPSubnet", resourceCulture); } }
        internal static string Message_AssignIPTutorial { get { return ResourceManager.GetString("Message.AssignIPTutorial", resourceCulture); } }
        internal static string Message_AssignNoDevice { get { return ResourceManager.GetString("Message.AssignNoDevice", resourceCulture); } }
        internal static string Message_AssignNotSubnet { get { return ResourceManager.GetString("Message.AssignNotSubnet", resourceCulture); } }
        internal static string Message_Auto_IP { get { return ResourceManager.GetString("Message.Auto-IP", resourceCulture); } }
        internal static string Message_Auto_IP_NoHelp { get { return ResourceManager.GetString("Message.Auto-IP-NoHelp", resourceCulture); } }
        internal static string Message_Auto_IPNoTutorial { get { return ResourceManager.GetString("Message.Auto-IPNoTutorial", resourceCulture); } }
        internal static string Message_BadFileFormat { get { return ResourceManager.GetString("Message.BadFileFormat", resourceCulture); } }
        internal static string Message_BroadcastReset { get { return ResourceManager.GetString("Message.BroadcastReset", resourceCulture); } }
        internal static string Message_BusyWarning { get { return ResourceManager.GetString("Message.BusyWarning", resourceCulture); } }
        internal static string Message_Cancel { get { return ResourceManager.GetString("Message.Cancel", resourceCulture); } }
        internal static string Message_CheckNetConnection { get { return ResourceManager.GetString("Message.CheckNetConnection", resourceCulture); } }
        internal static string Message_COBImageOver64KDevice { get { return ResourceManager.GetString("Message.COBImageOver64KDevice", resourceCulture); } }
        internal static string Message_COBImageOver64KOverflow { get { return ResourceManager.GetString("Message.COBImageOver64KOverflow", resourceCulture); } }
        internal static string Message_COBImageTooBigDevice { get { return ResourceManager.GetString("Message.COBImageTooBigDevice", resourceCulture); } }
        internal static string Message_CommunicationError { get { return ResourceManager.GetString("Message.CommunicationError", resourceCulture); } }
        internal static string Message_ContinueAssignment { get { return ResourceManager.GetString("Message.ContinueAssignment", resourceCulture); } }
        internal static string Message_DeleteNetworkNode { get { return ResourceManager.GetString("Message.DeleteNetworkNode", resourceCulture); } }
        internal static string Message_DeleteRootNode { get { return ResourceManager.GetString("Message.DeleteRootNode", resourceCulture); } }
        internal static string Message_Error { get { return ResourceManager.GetString("Message.Error", resourceCulture); } }
        internal static string Message_ErrorDataDir { get { return ResourceManager.GetString("Message.ErrorDataDir", resourceCulture); } }
        internal static string Message_EvolutionSerialRecovery { get { return ResourceManager.GetString("Message.EvolutionSerialRecovery", resourceCulture); } }
        internal static string Message_ExceptionFindingDevices { get { return ResourceManager.GetString("Message.ExceptionFindingDevices", resourceCulture); } }
        internal static string Message_HelpFileNotFound { get { return ResourceManager.GetString("Message.HelpFileNotFound", resourceCulture); } }
        internal static string Message_ImportWarning { get { return ResourceManager.GetString("Message.ImportWarning", resourceCulture); } }
        internal static string Message_InUseError { get { return ResourceManager.GetString("Message.InUseError", resourceCulture); } }
        internal static string Message_InvalidAddress { get { return ResourceManager.GetString("Message.InvalidAddress", resourceCulture); } }
        internal static string Message_InvalidFirmwareType { get { return ResourceManager.GetString("Message.InvalidFirmwareType", resourceCulture); } }
        internal static string Message_LogFileNotFound { get { return ResourceManager.GetString("Message.LogFileNotFound", resourceCulture); } }
        internal static string Message_ManualReset { get { return ResourceManager.GetString("Message.ManualReset", resourceCulture); } }
        internal static string Message_MultiAdapters { get { return ResourceManager.GetString("Message.MultiAdapters", resourceCulture); } }
        internal static string Message_MustSelect { get { return ResourceManager.GetString("Message.MustSelect", resourceCulture); } }
        internal static string Message_NameNoChange { get { return ResourceManager.GetString("Message.NameNoChange", resourceCulture); } }
        internal static string Message_No_0or255 { get { return ResourceManager.GetString("Message.No_0or255", resourceCulture); } }
        internal static string Message_NoDevicesFound { get { return ResourceManager.GetString("Message.NoDevicesFound", resourceCulture); } }
        internal static string Message_NoDevicesToSave { get { return ResourceManager.GetString("Message.NoDevicesToSave", resourceCulture); } }
        internal static string Message_NoFirmwareTypeList { get { return ResourceManager.GetString("Message.NoFirmwareTypeList", resourceCulture); } }
        internal static string Message_NoInstallFile { get { return ResourceManager.GetString("Message.NoInstallFile", resourceCulture); } }
        internal static string Message_NoNetwork { get { return ResourceManager.GetString("Message.NoNetwork", resourceCulture); } }
        internal static string Message_NoNetworkInterface { get { return ResourceManager.GetString("Message.NoNetworkInterface", resourceCulture); } }
        internal static string Message_NoTasksPending { get { return ResourceManager.GetString("Message.NoTasksPending", resourceCulture); } }
        internal static string Message_NotePadNotFound { get { return ResourceManager.GetString("Message.NotePadNotFound", resourceCulture); } }
        internal static string Message_OutstandingTasks { get { return ResourceManager.GetString("Message.OutstandingTasks", resourceCulture); } }
        internal static string Message_ParametersModified { get { return ResourceManager.GetString("Message.ParametersModified", resourceCulture); } }
        internal static string Message_PrintError { get { return ResourceManager.GetString("Message.PrintError", resourceCulture); } }
        internal static string Message_ProductInfoBaseChange { get { return ResourceManager.GetString("Message.ProductInfoBaseChange", resourceCulture); } }
        internal static string Message_RecoveryCancelled { get { return ResourceManager.GetString("Message.RecoveryCancelled", resourceCulture); } }
        internal static string Message_RecoverySuccessful { get { return ResourceManager.GetString("Message.RecoverySuccessful", resourceCulture); } }
        internal static string Message_RedDevices { get { return ResourceManager.GetString("Message.RedDevices", resourceCulture); } }
        internal static string Message_ReleaseNotesNotFound { get { return ResourceManager.GetString("Message.ReleaseNotesNotFound", resourceCulture); } }
        internal static string Message_SaveChanges { get { return ResourceManager.GetString("Message.SaveChanges", resourceCulture); } }
        internal static string Message_SecurityConcern { get { return ResourceManager.GetString("Message.SecurityConcern", resourceCulture); } }
        internal static string Message_SecurityConcernNoTutorial { get { return ResourceManager.GetString("Message.SecurityConcernNoTutorial", resourceCulture); } }
        internal static string Message_SelectADevice { get { return ResourceManager.GetString("Message.SelectADevice", resourceCulture); } }
        internal static string Message_TelnetNotOnline { get { return ResourceManager.GetString("Message.TelnetNotOnline", resourceCulture); } }
        internal static string Message_ToReset { get { return ResourceManager.GetString("Message.ToReset", resourceCulture); } }
        internal static string Message_UncommittedItems { get { return ResourceManager.GetString("Message.UncommittedItems", resourceCulture); } }
        internal static string Message_UseAdapter { get { return ResourceManager.GetString("Message.UseAdapter", resourceCulture); } }
        internal static string Message_WebNotOnline { get { return ResourceManager.GetString("Message.WebNotOnline", resourceCulture); } }
        internal static string OnlineStatus_Busy { get { return ResourceManager.GetString("OnlineStatus.Busy", resourceCulture); } }
        internal static string OnlineStatus_NoAccess { get { return ResourceManager.GetString("OnlineStatus.NoAccess", resourceCulture); } }
        internal static string OnlineStatus_Offline { get { return ResourceManager.GetString("OnlineStatus.Offline", resourceCulture); } }
        internal static string OnlineStatus_Online { get { return ResourceManager.GetString("OnlineStatus.Online", resourceCulture); } }
        internal static string OnlineStatus_Unknown { get { return ResourceManager.GetString("OnlineStatus.Unknown", resourceCulture); } }
        internal static string OnlineStatus_Unreachable { get { return ResourceManager.GetString("OnlineStatus.Unreachable", resourceCulture); } }
        internal static string Status_AbortingTask { get { return ResourceManager.GetString("Status.AbortingTask", resourceCulture); } }
        internal static string Status_CancellingSearch { get { return ResourceManager.GetString("Status.CancellingSearch", resourceCulture); } }
        internal static string Status_DeviceFound { get { return ResourceManager.GetString("Status.DeviceFound", resourceCulture); } }
        internal static string Status_DeviceNotFound { get { return ResourceManager.GetString("Status.DeviceNotFound", resourceCulture); } }
        internal static string Status_Done { get { return ResourceManager.GetString("Status.Done", resourceCulture); } }
        internal static string Status_IPAssigned { get { return ResourceManager.GetString("Status.IPAssigned", resourceCulture); } }
        internal static string Status_NavigateTo { get { return ResourceManager.GetString("Status.NavigateTo", resourceCulture); } }
        internal static string Status_NavigationError { get { return ResourceManager.GetString("Status.NavigationError", resourceCulture); } }
        internal static string Status_Ready { get { return ResourceManager.GetString("Status.Ready", resourceCulture); } }
        internal static string Status_RefreshPage { get { return ResourceManager.GetString("Status.RefreshPage", resourceCulture); } }
        internal static string Status_ResetAndRebooted { get { return ResourceManager.GetString("Status.ResetAndRebooted", resourceCulture); } }
        internal static string Status_ResetAndWait { get { return ResourceManager.GetString("Status.ResetAndWait", resourceCulture); } }
        internal static string Status_Searching { get { return ResourceManager.GetString("Status.Searching", resourceCulture); } }
        internal static string Status_SearchingAll { get { return ResourceManager.GetString("Status.SearchingAll", resourceCulture); } }
        internal static string Status_SearchingDevice { get { return ResourceManager.GetString("Status.SearchingDevice", resourceCulture); } }
        internal static string Status_UpgradeCancelled { get { return ResourceManager.GetString("Status.UpgradeCancelled", resourceCulture); } }
        internal static string Status_WaitingForBoot { get { return ResourceManager.GetString("Status.WaitingForBoot", resourceCulture); } }
        internal static string Task_AddingIPAddress { get { return ResourceManager.GetString("Task.AddingIPAddress", resourceCulture); } }
        internal static string Task_AssignIPAddress { get { return ResourceManager.GetString("Task.AssignIPAddress", resourceCulture); } }
        internal static string Task_Cancelled { get { return ResourceManager.GetString("Task.Cancelled", resourceCulture); } }
        internal static string Task_Failed { get { return ResourceManager.GetString("Task.Failed", resourceCulture); } }
        internal static string Task_GetConfig { get { return ResourceManager.GetString("Task.GetConfig", resourceCulture); } }
        internal static string Task_GetConfigs { get { return ResourceManager.GetString("Task.GetConfigs", resourceCulture); } }
        internal static string Task_Recover { get { return ResourceManager.GetString("Task.Recover", resourceCulture); } }
        internal static string Task_RestartDevice { get { return ResourceManager.GetString("Task.RestartDevice", resourceCulture); } }
        internal static string Task_SetConfig { get { return ResourceManager.GetString("Task.SetConfig", resourceCulture); } }
        internal static string Task_SetConfigComplete { get { return ResourceManager.GetString("Task.SetConfigComplete", resourceCulture); } }
        internal static string Task_Succeeded { get { return ResourceManager.GetString("Task.Succeeded", resourceCulture); } }
        internal static string Task_UpdatingSettings { get { return ResourceManager.GetString("Task.UpdatingSettings", resourceCulture); } }
        internal static string Task_WaitForDevice { get { return ResourceManager.GetString("Task.WaitForDevice", resourceCulture); } }
        internal static string Text_Assign { get { return ResourceManager.GetString("Text.Assign", resourceCulture); } }
        internal static string Text_AuthenticateUser { get { return ResourceManager.GetString("Text.AuthenticateUser", resourceCulture); } }
        internal static string Text_CancellingSearch { get { return ResourceManager.GetString("Text.CancellingSearch", resourceCulture); } }
        internal static string Text_Connecting { get { return ResourceManager.GetString("Text.Connecting", resourceCulture); } }
        internal static string Text_DeviceFound { get { return ResourceManager.GetString("Text.DeviceFound", resourceCulture); } }
        internal static string Text_DeviceNotFound { get { return ResourceManager.GetString("Text.DeviceNotFound", resourceCulture); } }
        internal static string Text_ResetDevice { get { return ResourceManager.GetString("Text.ResetDevice", resourceCulture); } }
        internal static string Text_SearchingDevice { get { return ResourceManager.GetString("Text.SearchingDevice", resourceCulture); } }
        internal static string Text_SendWebFile { get { return ResourceManager.GetString("Text.SendWebFile", resourceCulture); } }
        internal static string Text_SendWebFiles { get { return ResourceManager.GetString("Text.SendWebFiles", resourceCulture); } }
        internal static string Text_SetupRecord { get { return ResourceManager.GetString("Text.SetupRecord", resourceCulture); } }
        internal static string Text_UnableToConnect { get { return ResourceManager.GetString("Text.UnableToConnect", resourceCulture); } }
        internal static string Text_UpdateCobPartition { get { return ResourceManager.GetString("Text.UpdateCobPartition", resourceCulture); } }
        internal static string Text_UpdateFirmware { get { return ResourceManager.GetString("Text.UpdateFirmware", resourceCulture); } }
        internal static string Text_UpdateFWXPartition { get { return ResourceManager.GetString("Text.UpdateFWXPartition", resourceCulture); } }
        internal static string Text_UpdatePartition { get { return ResourceManager.GetString("Text.UpdatePartition", resourceCulture); } }
        internal static string Text_UpgradeFirmware { get { return ResourceManager.GetString("Text.UpgradeFirmware", resourceCulture); } }
        internal static string Text_UserDisconnected { get { return ResourceManager.GetString("Text.UserDisconnected", resourceCulture); } }
        internal static string Text_WaitForDevice { get { return ResourceManager.GetString("Text.WaitForDevice", resourceCulture); } }
        internal static string Text_WaitForNewBoot { get { return ResourceManager.GetString("Text.WaitForNewBoot", resourceCulture); } }
        internal static string Title_AddressUnreachable { get { return ResourceManager.GetString("Title.AddressUnreachable", resourceCulture); } }
        internal static string Title_COBImageOver64KOverflow { get { return ResourceManager.GetString("Title.COBImageOver64KOverflow", resourceCulture); } }
        internal static string Title_DeviceExplorer { get { return ResourceManager.GetString("Title.DeviceExplorer", resourceCulture); } }
        internal static string Title_DeviceInstaller { get { return ResourceManager.GetString("Title.DeviceInstaller", resourceCulture); } }
        internal static string Title_MelvirixDI { get { return ResourceManager.GetString("Title.MelvirixDI", resourceCulture); } }
        internal static string Title_OpenPibFile { get { return ResourceManager.GetString("Title.OpenPibFile", resourceCulture); } }
        internal static string Title_UpgradeWizardSteps { get { return ResourceManager.GetString("Title.UpgradeWizardSteps", resourceCulture); } }
        internal static string Title_WebConfig { get { return ResourceManager.GetString("Title.WebConfig", resourceCulture); } }
        internal static string Title_WebStatic { get { return ResourceManager.GetString("Title.WebStatic", resourceCulture); } }
        internal static string ToolTip_Connect { get { return ResourceManager.GetString("ToolTip.Connect", resourceCulture); } }
        internal static string ToolTip_Disconnect { get { return ResourceManager.GetString("ToolTip.Disconnect", resourceCulture); } }
    }
}
