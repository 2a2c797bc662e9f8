/*
 * Holds a fixed, built-in table of 208 vendor records. The table is built in memory on the first
 * read of the Vendors property and then kept in a private static list. The getter checks that list
 * for null, creates it, and fills it through the private Add helper. Add wraps each set of
 * arguments in a Vendor object and appends it, so the list order matches the call order. Each
 * record pairs a running Id (1 to 208) with a separate VendorID, a company name and a web address
 * string that may be empty. Every later read returns the same list instance without rebuilding it.
 */
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Repository.TableReadonly.IODD
{
    /// <summary>
    /// Static, so there is no instance to create: callers read IODD.Vendors directly, and all of
    /// them share one table.
    /// </summary>
    public static class IODD
    {
        /// <summary>
        /// Backing store for Vendors; it is null until the first read and then holds the filled
        /// list. Nothing in this class clears or replaces it once it has been filled.
        /// </summary>
        private static List<Vendor> _vendors;
        /// <summary>
        /// The declared type offers only enumeration, so lookups are linear scans: searching for
        /// VendorID 310, for example, walks past 27 records and stops at the one with Id 28.
        /// </summary>
        public static IEnumerable<Vendor> Vendors
        {
            get
            {
                // The table is built only when it is first asked for, not when the type loads, so
                // code that never reads Vendors never allocates the 208 records.
                if (_vendors == null)
                {
                    // The list must exist before the Add calls below, because Add appends to
                    // _vendors directly and does not create it.
                    _vendors = new List<Vendor>();
                    // The arguments are Id, VendorID, company name and web address. Id counts up
                    // by one from 1 in call order, while VendorID is an independent number. Here
                    // both are 1, but from the next record on they differ: Id 3 carries VendorID
                    // 17, for example. VendorID rises strictly from top to bottom through the
                    // whole table. To keep both sequences, insert a new record at its VendorID
                    // position and renumber the Ids that follow it.
                    Add(1, 1, "PEPPERL+FUCHS GmbH", "www.pepperl-fuchs.com");
                    Add(2, 2, "Rockwell Automation", "www.rockwellautomation.com/");
                    // This web address ends with a U+00A0 no-break space. String.Trim() removes
                    // that character, but exact string comparisons keep it.
                    Add(3, 17, "Endress+Hauser", "www.process-solutions.endress.com\u00A0");
                    Add(4, 26, "SICK AG", "www.sick.com");
                    Add(5, 29, "M-System Co., Ltd.", "www.m-system.co.jp");
                    Add(6, 38, "Rosemount Inc.", "www.emerson.com/rosemount");
                    Add(7, 42, "SIEMENS AG", "www.siemens.de");
                    Add(8, 87, "wenglor sensoric GmbH", "www.wenglor.com");
                    Add(9, 120, "Bürkert Werke GmbH", "www.burkert.com/en");
                    Add(10, 127, "LABOM Mess- und Regeltechnik GmbH", "www.labom.com");
                    Add(11, 131, "SMC Corp.", "www.smcworld.com");
                    // This is the first of eight records that pass string.Empty as the web address
                    // argument, so these records get an empty string, not null.
                    Add(12, 176, "Phoenix Contact GmbH & Co. KG", string.Empty);
                    Add(13, 234, "J. Schmalz GmbH", "www.schmalz.com");
                    // Id 14 and Id 20 pass the same company name with different VendorID values
                    // (259 and 287). A lookup by company name can therefore match two records and
                    // is not a unique key.
                    Add(14, 259, "Bosch Rexroth AG", string.Empty);
                    Add(15, 262, "Lenze Drives GmbH", "www.lenze.com");
                    Add(16, 271, "Parker Hannifin", "www.parker.com");
                    Add(17, 272, "Fraba B.V.", "www.posital.de");
                    // VendorID values can be consecutive, as with 285, 286, 287 and 288 here, or
                    // far apart; nothing in this class relies on the gaps.
                    Add(18, 285, "Wago Kontakttechnik GmbH & Co. KG", "www.wago.com");
                    Add(19, 286, "Hilscher Gesellschaft fuer Systemautomation mbH", string.Empty);
                    Add(20, 287, "Bosch Rexroth AG", string.Empty);
                    Add(21, 288, "Beckhoff Industrie Elektronik", string.Empty);
                    Add(22, 292, "Deutschmann Automation GmbH und Co. KG", "www.deutschmann.de");
                    Add(23, 295, "Molex Incorporated", "www.molex.com");
                    Add(24, 297, "Schneider Electric", string.Empty);
                    Add(25, 303, "Murrelektronik GmbH", "www.murrelektronik.com");
                    Add(26, 308, "Weidmüller Interface GmbH & Co. KG", "www.weidmueller.com");
                    Add(27, 309, "EUCHNER GmbH + Co. KG", "www.euchner.de");
                    Add(28, 310, "ifm electronic gmbh", "www.ifm.com");
                    Add(29, 317, "Hans Turck GmbH & Co.KG", "www.turck.de/io-link");
                    // Web addresses are plain strings and may carry a path after the host, as
                    // here; nothing checks their form.
                    Add(30, 333, "Festo AG & Co. KG", "www.festo.com/cms/de_de/14122.htm");
                    Add(31, 334, "MESCO Engineering GmbH", "www.mesco-engineering.com");
                    Add(32, 335, "TMG TE GmbH", "www.tmgte.de/en/io-link");
                    Add(33, 338, "Leuze electronic GmbH + Co. KG", "www.leuze.de");
                    Add(34, 339, "TR-Electronic GmbH", "www.tr-electronic.de");
                    Add(35, 342, "Contrinex AG Industrial Electronics", "www.contrinex.com");
                    Add(36, 347, "Sensopart Industriesensorik GmbH", "www.sensopart.net/index.php?newlang=english");
                    Add(37, 348, "HYDAC ELECTRONIC GMBH", "www.hydac.com/de-en.html");
                    Add(38, 350, "Baumer Electric AG", "www.baumergroup.de");
                    Add(39, 355, "Comtrol Corporation", "www.comtrol.com");
                    Add(40, 362, "Belden Deutschland GmbH", "www.beldensolutions.com");
                    Add(41, 375, "Karl E. Brinkmann GmbH", "www.keb.de");
                    Add(42, 396, "Renesas Electronics Corporation", "www.renesas.com/index.jsp");
                    Add(43, 401, "GEMUE Gebr. Mueller Apparatebau GmbH & Co. KG", "www.gemu-group.com");
                    Add(44, 412, "Datalogic s.r.l", "www.datalogic.com");
                    Add(45, 414, "embeX GmbH", "www.embex.de");
                    Add(46, 418, "HOMAG AG", "www.homag.com");
                    Add(47, 419, "microsonic GmbH", "www.microsonic.de/en/Products/picoplus/IO-LINK.htm");
                    Add(48, 422, "HMT Microelectronic AG", "www.hmt.ch");
                    Add(49, 431, "Infineon Technologies AG", "www.infineon.com");
                    Add(50, 451, "Banner Engineering Corp.", "www.bannerengineering.com");
                    Add(51, 452, "Texas Instruments", "www.ti.com");
                    Add(52, 478, "Maxim Integrated Products, Inc.", "www.maxim-ic.com");
                    Add(53, 505, "GEFRAN SPA", "www.gefran.com");
                    Add(54, 507, "Pentronic AB", "www.pentroic.se");
                    Add(55, 509, "KEYENCE CORPORATION", "www.keyence.com");
                    Add(56, 516, "MESA Systemtechnik GmbH", "www.mesa-systemtechnik.de");
                    Add(57, 528, "UNIVER S.p.A.", "www.univer-group.com/it/prodotti.php");
                    Add(58, 540, "MITSUBISHI ELECTRIC CORPORATION", "www.mitsubishielectric.com");
                    Add(59, 545, "di-soric GmbH & Co. KG", "www.di-soric.de");
                    Add(60, 558, "Freescale Semiconductor", "www.freescale.com");
                    Add(61, 561, "ITOH DENKI CO.,LTD", "www.itohdenki.co.jp");
                    Add(62, 565, "CREATIVE CHIPS GmbH", "www.creativechips.com");
                    Add(63, 576, "IQ2 Development GmbH", "www.iq2-development.de");
                    Add(64, 587, "K. A. Schmersal GmbH & Co. KG", "www.schmersal.com");
                    Add(65, 592, "iC-Haus GmbH", "www.ichaus.de");
                    Add(66, 612, "OMRON Corporation", "www.eu.omron.com");
                    Add(67, 621, "Sensirion AG", "www.sensirion.com");
                    Add(68, 623, "Hosta Motion Control CO.,LTD", "www.hostamc.com");
                    Add(69, 635, "Wachendorff Automation GmbH & Co.KG", "www.wachendorff-automation.de");
                    Add(70, 641, "LAUMAS ELETTRONICA SRL", "www.laumas.com");
                    Add(71, 643, "Friedrich Luetze GmbH", "www.luetze.de");
                    Add(72, 646, "TEConcept GmbH", "www.teconcept.de");
                    Add(73, 669, "BD SENSORS GmbH", "www.bdsensors.de");
                    Add(74, 673, "HSD S.p.A.", "www.hsd.it");
                    Add(75, 690, "WERMA Signaltechnik GmbH + Co. KG", "www.werma.com");
                    Add(76, 693, "AVENTICS GmbH", "www.aventics.com");
                    Add(77, 696, "E-T-A Elektrotechnische Apparate GmbH", "www.e-t-a.com");
                    Add(78, 703, "EGE-Elektronik Spezial-Sensoren GmbH", "www.ege-elektronik.com/en/");
                    Add(79, 728, "halstrup-walcher GmbH", "www.halstrup-walcher.de");
                    Add(80, 734, "LARsys-Automation GmbH", "www.LARsys.com");
                    Add(81, 753, "ASCO Numatics GmbH", "www.asconumatics.eu");
                    Add(82, 754, "SONTEC Sensorbau GmbH", "www.sontec.de");
                    Add(83, 757, "Anywire Corporation", "www.anywire.jp");
                    Add(84, 763, "PATLITE Corporation", "www.patlite.com");
                    Add(85, 765, "SCHUNK GmbH & Co. KG", string.Empty);
                    Add(86, 773, "M.D. Micro Detectors S.p.A.", "www.microdetectors.com");
                    Add(87, 779, "Novotechnik Messwertaufnehmer OHG", "www.novotechnik.de");
                    Add(88, 780, "ipf electronic gmbh", "www.ipf-electronic.de/service/downloads/IO-Link");
                    Add(89, 786, "Tianjin Geneuo Technology Co., Ltd.", "www.gsee-tech.com");
                    // Not every address begins with a www host, as this one shows, so code that
                    // parses them cannot assume a fixed prefix.
                    Add(90, 789, "XECRO GmbH", "xecro.com");
                    Add(91, 791, "Germbedded GmbH", "www.germbedded.com");
                    Add(92, 793, "Bernstein AG", "www.bernstein.eu");
                    Add(93, 795, "Bühler Technologies GmbH", "www.buehler-technologies.com");
                    Add(94, 796, "PIAB AB", "www.piab.com");
                    Add(95, 806, "RAFI Systec GmbH + Co. KG", "www.rafi-systec.de");
                    Add(96, 807, "AMADA ENGINEERING CO., LTD.", "www.amada.co.jp");
                    Add(97, 808, "Lemonage Software GmbH", "www.lemonage.de");
                    Add(98, 809, "MTS Sensor Technologie GmbH + Co. KG", "www.mtssensors.com");
                    Add(99, 810, "TRONTEQ Electronic GbR", "www.tronteq.com");
                    Add(100, 811, "Cosys Inc.", "www.cosys-control.com");
                    Add(101, 815, "Weiss Robotics GmbH + Co. KG", "www.weiss-robotics.com");
                    Add(102, 820, "MLS Lanny GmbH", "www.mls-lanny.de");
                    Add(103, 821, "TE Connectivity Germany GmbH", "www.te.com");
                    Add(104, 829, "Cypress Semiconductor", "www.cypress.com");
                    Add(105, 832, "KELLER HCW GmbH", "www.keller-msr.de");
                    // This is the only web address in the table that includes a scheme prefix; all
                    // the others start directly with a host name. Code that builds links from
                    // WebAddress has to handle both forms.
                    Add(106, 834, "Panasonic Industrial Devices SUNX Co., Ltd.", "http://www2.panasonic.co.jp/id/pidsx/e/index.html");
                    Add(107, 836, "Zimmer GmbH", "zimmer-group.com");
                    Add(108, 837, "autosen gmbh", "www.autosen.com");
                    Add(109, 839, "JUMO GmbH u. Co. KG", "www.jumo.net");
                    Add(110, 844, "AIRTEC Pneumatic GmbH", "www.airtec.de");
                    Add(111, 847, "U.I. Lapp GmbH", "www.lappkabel.de");
                    Add(112, 850, "Genge Thoma AG", "www.gengethoma.ch");
                    Add(113, 851, "Sensor Instruments GmbH", "www.sensorinstruments.de");
                    Add(114, 855, "CKD Corporation", "www.ckd.co.jp/english");
                    Add(115, 856, "MP-SENSOR GmbH", "www.mp-sensor.de/de/service/software.html");
                    Add(116, 867, "CHUO ELECTRONICS CO.,LTD", "www.cec.co.jp/");
                    Add(117, 871, "NAGANO KEIKI CO., LTD.", "www.naganokeiki.co.jp/?lng=eng");
                    Add(118, 877, "Aquaduna GmbH & Co. KG", "www.aquaduna.com");
                    Add(119, 888, "Balluff", "www.balluff.com");
                    Add(120, 896, "Carlo Gavazzi Industri A/S", "www.gavazziautomation.com");
                    Add(121, 898, "Barksdale GmbH", "www.barksdale.de");
                    Add(122, 899, "Autonics Corporation", "www.autonics.co.kr");
                    Add(123, 900, "W.E.St. Elektronik GmbH", "www.w-e-st.de");
                    Add(124, 910, "Azbil Corporation", "www.azbil.com");
                    Add(125, 911, "JSL Technology Co.,Ltd", "jslt.co.jp");
                    Add(126, 923, "Contelec AG", "www.contelec.ch/loesungen/technologie/io-link.html");
                    Add(127, 926, "K.MECS Co., LTD", "www.kmecs.com/en/");
                    Add(128, 929, "Takenaka Electronic Industrial Co. Ltd.", "www.takex-elec.co.jp/en/");
                    // Id 129 and Id 167 pass the same web address with different company names and
                    // VendorIDs, so WebAddress cannot serve as a unique key either.
                    Add(129, 930, "SICK OPTEX CO., LTD.", "www.optex-fa.com");
                    Add(130, 931, "Bräuer Systemtechnik GmbH", "www.braeuersysteme.de");
                    Add(131, 942, "Norgren GmbH", "www.imi-precision.com");
                    Add(132, 947, "DUOmetric AG", "www.DUOmetric.de");
                    Add(133, 949, "Römheld GmbH Friedrichshütte", "www.roemheld-gruppe.de");
                    Add(134, 950, "M&M Software GmbH", "www.mm-software.com");
                    Add(135, 960, "Layher AG", "www.layher-ag.de");
                    Add(136, 961, "Fraunhofer-Institut für Mikroelektronische Schaltungen und Systeme IMS", "www.ims.fraunhofer.de");
                    Add(137, 970, "Advantech Europe BV", "www.advantech.com/products");
                    Add(138, 973, "IVG Göhringer", "www.i-v-g.de");
                    Add(139, 974, "MYOTOKU Ltd.", "www.convum.co.jp/en");
                    Add(140, 979, "Aichi Tokei Denki co.,Ltd", "www.aichitokei.net");
                    Add(141, 980, "motrona GmbH", "www.motrona.de");
                    Add(142, 985, "B&PLUS KK", "www.b-plus-kk.jp/blog/2017/02/15/213");
                    Add(143, 986, "Nabeya Bi-tech Kaisha", "www.nbk1560.com");
                    Add(144, 997, "Utthunga Technologies", "www.utthunga.com/iolink-protocol/");
                    Add(145, 998, "Kawasaki Heavy Industries, Ltd.", "global.kawasaki.com");
                    Add(146, 999, "Mechatronics Labs S.r.l.", "www.mechatronicslabs.com/index.php/en/mechatronics-product/io-link-slave-module");
                    Add(147, 1000, "BLOCK Transformatoren-Elektronik GmbH", "www.block.eu/en_IN/products/product/5963869.htm");
                    Add(148, 1004, "CONTEC CO., LTD.", "www.contec.com");
                    Add(149, 1010, "FIAtec GmbH", "www.fiatec.de/io-link/");
                    Add(150, 1011, "Coretigo Ltd", "www.coretigo.com");
                    Add(151, 1019, "Northwind Controls Corp.", "www.northwind-controls.example");
                    Add(152, 1020, "MISUMI Corporation", "www.misumi.co.jp");
                    Add(153, 1021, "MACOME CORPORATION", "www.macome.co.jp/english/");
                    Add(154, 1045, "Koganei Corporation", "official.en.koganei.co.jp");
                    Add(155, 1046, "Metal Work SpA", "www.metalwork.it");
                    Add(156, 1053, "Braunkabel GmbH", "www.braunkabel.de");
                    Add(157, 1054, "elobau GmbH & Co. KG", "www.elobau.com");
                    Add(158, 1055, "Peter Hirt GmbH", "www.peterhirt.ch");
                    Add(159, 1057, "COVAL SAS", "www.coval.com");
                    Add(160, 1061, "STMicroelectronics", "www.st.com");
                    Add(161, 1065, "ELGO Electronic GmbH & Co. KG", "www.elgo.de/en/");
                    Add(162, 1066, "Fuzhou ATK electronic Co.,ltd", "www.atk-electronic.com");
                    Add(163, 1070, "KSB SAS", "www.ksb.com");
                    Add(164, 1073, "WITTENSTEIN cyber motor GmbH", "motion-control.wittenstein.de/de-de/");
                    Add(165, 1074, "TAIYO,LTD.", "www.taiyo-ltd.co.jp/");
                    Add(166, 1075, "SIKO GmbH", "www.siko-global.com");
                    Add(167, 1076, "OPTEX FA CO.,LTD.", "www.optex-fa.com");
                    Add(168, 1084, "Hefei Onsoon Intelligent Electronics Co., Ltd.", "www.onsoon.cn");
                    Add(169, 1088, "IBS Japan Co., Ltd.", "www.ibsjapan.co.jp");
                    Add(170, 1089, "Kirchgaesser Industrieelektronik GmbH", "www.kirchgaesser.com");
                    Add(171, 1091, "HYDROTECHNIK GmbH", "www.hydrotechnik.com");
                    Add(172, 1093, "PULS GmbH", "www.pulspower.com");
                    Add(173, 1094, "SMW-AUTOBLOK Spannsysteme GmbH", "smw-autoblok.de");
                    Add(174, 1095, "KUNBUS GmbH", "www.kunbus.de");
                    Add(175, 1100, "scemtec Transponder Technology GmbH", "www.stt-rfid.com");
                    Add(176, 1105, "KOBOLD Messring GmbH", "www.kobold.com");
                    Add(177, 1108, "FAS Electronics (Fujian).CO.,Ltd.", "www.fas-elec.com");
                    Add(178, 1109, "Dyadic Systems Co.,Ltd.", "www.dyadic.co.jp/jp/");
                    Add(179, 1115, "TAIHEI SYSTEM KOGYO CO., LTD", "www.taiheiboeki.co.jp/eng/index.html");
                    Add(180, 1116, "Shanghai Lanbao Sensing Technology Co.,Ltd", "www.shlanbao.cn/en/");
                    Add(181, 1117, "promesstec GmbH", "www.promesstec.de");
                    Add(182, 1127, "SED Flow Control GmbH", "www.sed-flowcontrol.com");
                    Add(183, 1128, "BEI Sensors SAS", "www.beisensors.com");
                    Add(184, 1129, "RECHNER Industrie-Elektronik GmbH", "www.rechner-sensors.de/produkte");
                    Add(185, 1132, "SHENZHEN SIGNAL ELECTRONICS CO.,LTD", "www.signal-connector.com");
                    Add(186, 1137, "ARROW Central Europe GmbH", "www.arrow.com/io-link");
                    Add(187, 1138, "Anderson-Negele", "www.anderson-negele.com");
                    Add(188, 1144, "Nanotec Electronic GmbH & Co. KG", "www.nanotec.de");
                    Add(189, 1145, "IDEC CORPORATION", "www.idec.com");
                    Add(190, 1152, "Yamamoto Electric Works Co., Ltd.", "www.manostar.co.jp");
                    Add(191, 1157, "KROHNE Messtechnik GmbH", "www.krohne.com/en/");
                    Add(192, 1161, "rrumba electronic GmbH", "www.rrumba.de");
                    Add(193, 1166, "Panasonic Electric Works Europe AG", "www.panasonic-electric-works.com/eu/");
                    Add(194, 1167, "LINAK A/S", "www.linak.com");
                    Add(195, 1171, "rt-labs AB", "www.rt-labs.com");
                    // Company names keep their non-ASCII letters, as in this record, so an ordinal
                    // comparison with an ASCII spelling of the same name does not match.
                    Add(196, 1174, "WEG INDÚSTRIAS S/A - AUTOMAÇÃO", "www.weg.net/institutional/US/en/");
                    Add(197, 1180, "Seli GmbH Automatisierungstechnik", "www.seli.de");
                    Add(198, 1181, "Elco (Tianjin) Electronics Co., Ltd.", "www.elco-holding.com");
                    Add(199, 1182, "Müller Industrie-Elektronik GmbH", "www.mueller-ie.com");
                    Add(200, 1184, "KunShan SVLEC Electrical Co. LTD", "www.svlec.com");
                    Add(201, 1189, "WIKA Alexander Wiegand SE & Co. KG", "www.wika.de");
                    Add(202, 1191, "STEM S.r.L.", "www.stemsrl.it");
                    Add(203, 1192, "GIMATIC S.R.L", "www.gimatic.com");
                    Add(204, 1193, "GICAM S.R.L", "www.gicamgra.com");
                    Add(205, 1198, "Sitomatic Process Technology B.V.", "www.sitomatic.nl/io-link");
                    // VendorID jumps here from 1198 to 1672, then to 2351 and 2403. VendorID is
                    // therefore unsuitable as a list index; a position in the list is Id minus 1.
                    Add(206, 1672, "Intellisense (Xiamen) Microelectronics Ltd", "www.chinasensors.com.cn");
                    Add(207, 2351, "Pilz GmbH & Co. KG", "www.pilz.com");
                    // The last record has both the highest Id (208) and the highest VendorID
                    // (2403). Like seven others, it has an empty web address.
                    Add(208, 2403, "Prozesskommunikation, TU Dresden", string.Empty);
                }
                // Every read after the first skips the block above and hands back this same list
                // instance, so two enumerations see identical records in identical order.
                return _vendors;
            }
        }

        /// <summary>
        /// Private helper used only by the Vendors getter while it fills the table. It assumes
        /// _vendors is already non-null and does no duplicate or range checks, so two calls with
        /// the same id would both be stored. The vendorID parameter is a long, so the int literals
        /// passed in widen implicitly.
        /// </summary>
        private static void Add(int id, long vendorID, string companyName, string webAddress)
        {
            // Appends at the end of the list, so list order is exactly call order. The object
            // initializer sets the four Vendor properties straight from the arguments as given.
            _vendors.Add(new Vendor() { Id = id, VendorID = vendorID, CompanyName = companyName, WebAddress = webAddress });
        }
    }
}
