// Stand-in for the signing SDK (see README): the SDK namespaces that the programs import but whose
// types they do not use. An empty namespace in a referenced DLL is not visible to the compiler, so
// this file is compiled into each program.
namespace tr.gov.tubitak.uekae.esya.api.smartcard.util { }
namespace tr.gov.tubitak.uekae.esya.api.smartcard.exception { }
namespace tr.gov.tubitak.uekae.esya.api.certificate.validation.provider.ocsp { }
namespace tr.gov.tubitak.uekae.esya.api.certificate.validation.ocsp { }
namespace tr.gov.tubitak.uekae.esya.api.cmssignature.attribute { }
namespace tr.gov.tubitak.uekae.esya.api.cmssignature.signature { }
namespace tr.gov.tubitak.uekae.esya.api.infra.tlserror { }
namespace tr.gov.tubitak.uekae.esya.asn.cms { }
namespace tr.gov.tubitak.uekae.esya.asn.ess { }
namespace tr.gov.tubitak.uekae.esya.api.asn.xades { }
