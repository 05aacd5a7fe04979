/*
 * Store transaction error codes 0 to 5, from unknown error through store product not available.
 */
using UnityEngine;


public enum IOSTransactionErrorCode {        
  SKErrorUnknown = 0 ,            
  SKErrorClientInvalid  = 1,     
  SKErrorPaymentCancelled  = 2,   
  SKErrorPaymentInvalid  = 3,   
  SKErrorPaymentNotAllowed  = 4,   
  SKErrorStoreProductNotAvailable  = 5,
} ;
