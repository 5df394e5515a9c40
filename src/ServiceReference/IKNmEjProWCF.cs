namespace KNmEjProBD.ServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute (Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmEjProWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKNmEjProWCF {
        
        // NOTA: Generado por el uso de un tipo de colección en un modo que no es compatible con WSDL. Compile con /internal por razones de compatibilidad.
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmEjProWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmEjProWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        // NOTA: Generado por el uso de un tipo de colección en un modo que no es compatible con WSDL. Compile con /internal por razones de compatibilidad.
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmEjProWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmEjProWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        // NOTA: Generado por el uso de un tipo de colección en un modo que no es compatible con WSDL. Compile con /internal por razones de compatibilidad.
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmEjProWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmEjProWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmEjProWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmEjProWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        // NOTA: Generado por el uso de un tipo de colección en un modo que no es compatible con WSDL. Compile con /internal por razones de compatibilidad.
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmEjProWCF/AS_GetParams", ReplyAction="http://kactus/IKNmEjProWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        // NOTA: Generado por el uso de un tipo de colección en un modo que no es compatible con WSDL. Compile con /internal por razones de compatibilidad.
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmEjProWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmEjProWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        // NOTA: Generado por el uso de un tipo de colección en un modo que no es compatible con WSDL. Compile con /internal por razones de compatibilidad.
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmEjProWCF/AS_Execute", ReplyAction="http://kactus/IKNmEjProWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        // NOTA: Generado por el uso de un tipo de colección en un modo que no es compatible con WSDL. Compile con /internal por razones de compatibilidad.
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmEjProWCF/ProgramLogin", ReplyAction="http://kactus/IKNmEjProWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        // NOTA: Generado por el uso de un tipo de colección en un modo que no es compatible con WSDL. Compile con /internal por razones de compatibilidad.
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmEjProWCF/Generic", ReplyAction="http://kactus/IKNmEjProWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmEjProWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmEjProWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmEjProWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmEjProWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        // NOTA: Generado por el uso de un tipo de colección en un modo que no es compatible con WSDL. Compile con /internal por razones de compatibilidad.
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmEjProWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmEjProWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        // NOTA: Generado por el uso de un tipo de colección en un modo que no es compatible con WSDL. Compile con /internal por razones de compatibilidad.
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmEjProWCF/GenerarRMT", ReplyAction="http://kactus/IKNmEjProWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        // NOTA: Generado por el uso de un tipo de colección en un modo que no es compatible con WSDL. Compile con /internal por razones de compatibilidad.
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmEjProWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmEjProWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        // NOTA: Generado por el uso de un tipo de colección en un modo que no es compatible con WSDL. Compile con /internal por razones de compatibilidad.
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmEjProWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmEjProWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        // NOTA: Generado por el uso de un tipo de colección en un modo que no es compatible con WSDL. Compile con /internal por razones de compatibilidad.
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmEjProWCF/EjecutarSP", ReplyAction="http://kactus/IKNmEjProWCF/EjecutarSPResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSP(object[] pDataIn, out object[] pDataOut, out string pStError);
        
        // NOTA: Generado por el uso de un tipo de colección en un modo que no es compatible con WSDL. Compile con /internal por razones de compatibilidad.
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmEjProWCF/PrepararSp", ReplyAction="http://kactus/IKNmEjProWCF/PrepararSpResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int PrepararSp(object[] pDataIn, out object[] pDataOut, out string pStError);
    }
}
